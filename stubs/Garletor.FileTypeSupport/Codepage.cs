// Stand-in for the filter framework's code page (Garletor.FileTypeSupport.Framework): the encoding a
// file is read in.
using System.Text;

namespace Garletor.FileTypeSupport.Framework
{
    public class Codepage
    {
        public Codepage(string name)
        {
            Encoding = Encoding.GetEncoding(name);
        }

        public Encoding Encoding { get; private set; }
    }
}
