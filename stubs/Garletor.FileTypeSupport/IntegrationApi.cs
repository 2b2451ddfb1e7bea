// Stand-in for the filter framework's integration side (Garletor.FileTypeSupport.Framework.IntegrationApi):
// the filter manager that gives a converter for files, and the converter that parses them and
// hands their content to bilingual processors. The one format known is NativeApi's
// tab-separated text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Garletor.FileTypeSupport.Framework.BilingualApi;
using Garletor.FileTypeSupport.Framework.BilingualApi.Implementation;
using Garletor.FileTypeSupport.Framework.NativeApi;

namespace Garletor.FileTypeSupport.Framework.IntegrationApi
{
    /// <summary>A problem a converter met in a file.</summary>
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string filePath, string message)
        {
            FilePath = filePath;
            Message = message;
        }

        public string FilePath { get; private set; }

        public string Message { get; private set; }
    }

    public interface IMultiFileConverter
    {
        void AddBilingualProcessor(IBilingualContentHandler processor);

        /// <summary>Parses the files and hands their content to the processors.</summary>
        void Parse();
    }

    public interface IFilterManager
    {
        IMultiFileConverter GetConverter(string[] filePaths, CultureInfo culture, Codepage codepage, EventHandler<MessageEventArgs> messageHandler);
    }

    public class FilterManager : IFilterManager
    {
        public IMultiFileConverter GetConverter(string[] filePaths, CultureInfo culture, Codepage codepage, EventHandler<MessageEventArgs> messageHandler)
        {
            return new MultiFileConverter(filePaths, codepage, messageHandler);
        }

        /// <summary>
        /// Parses each file in turn; every processor gets Initialize once, then per file
        /// SetFileProperties, the paragraph units and FileComplete, and Complete at the end. A
        /// problem in a file goes to the message handler, if there is one.
        /// </summary>
        private class MultiFileConverter : IMultiFileConverter
        {
            private readonly string[] _filePaths;
            private readonly Codepage _codepage;
            private readonly EventHandler<MessageEventArgs> _messageHandler;
            private readonly List<IBilingualContentHandler> _processors = new List<IBilingualContentHandler>();

            public MultiFileConverter(string[] filePaths, Codepage codepage, EventHandler<MessageEventArgs> messageHandler)
            {
                _filePaths = filePaths;
                _codepage = codepage;
                _messageHandler = messageHandler;
            }

            public void AddBilingualProcessor(IBilingualContentHandler processor)
            {
                _processors.Add(processor);
            }

            public void Parse()
            {
                FileProperties document = new FileProperties(DateTime.Now);
                _processors.ForEach(p => p.Initialize(document));
                foreach (string path in _filePaths)
                {
                    List<IParagraphUnit> units = TabDelimitedFileParser.Parse(path, _codepage.Encoding, (line, text) => Report(path, line, text));
                    FileProperties file = new FileProperties(File.GetLastWriteTime(path));
                    foreach (IBilingualContentHandler processor in _processors)
                    {
                        processor.SetFileProperties(file);
                        units.ForEach(processor.ProcessParagraphUnit);
                        processor.FileComplete();
                    }
                }
                _processors.ForEach(p => p.Complete());
            }

            private void Report(string path, int line, string text)
            {
                if (_messageHandler != null)
                {
                    _messageHandler(this, new MessageEventArgs(path, string.Format(CultureInfo.InvariantCulture, "{0}, line {1}: {2}", path, line, text)));
                }
            }
        }
    }
}
