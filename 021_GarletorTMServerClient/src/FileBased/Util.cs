/*
 * Joins the message of an exception and of each inner exception into one string, one message per
 * line, each ending with a period.
 */
using System;
using System.Text;
using Garletor.LanguagePlatform.TranslationMemory;
using Garletor.LanguagePlatform.Core;
using Garletor.LanguagePlatform.TranslationMemoryApi;
using System.Xml.Serialization;
using Garletor.TMServer.Entities;
using Garletor.TMServer.Api;
using System.ServiceModel;

namespace Garletor.TMServer.Client.FileBased
{
    internal class Util
    {
        /// <summary>
        /// Extracts the error message(s) from an XmlSerializationException.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <returns></returns>
        public static string GetXmlSerializationExceptionMessage(Exception ex)
        {
            // The loop runs at least once, so a null argument throws NullReferenceException at
            // cex.Message.
            StringBuilder ret = new StringBuilder();            
            Exception cex = ex;
            do
            {
                // Each message is preceded by a line break, so the result also begins with one:
                // outer "Error in XML (3, 5)" and inner "Bad value." give "\r\nError in XML (3,
                // 5).\r\nBad value."
                ret.Append("\r\n");
                ret.Append(cex.Message);
                if (!cex.Message.EndsWith("."))
                {
                    ret.Append('.');
                }
                cex = cex.InnerException; 
            }
            while (cex != null);
            return ret.ToString();
        }
    }
}
