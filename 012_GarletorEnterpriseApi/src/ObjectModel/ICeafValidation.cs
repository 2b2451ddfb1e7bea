/*
 * Pairs a Regex with parameters. Parameters can be replaced as a whole or extended one at a time
 * through AddParameter.
 */
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Garletor.Enterprise.Api.ObjectModel
{
    public interface ICeafValidation : IXmlSerializable
    {
      Regex RegularExpression{ get; set; }
      ICeafValidationParameter[] Parameters {get; set;}
      void AddParameter(ICeafValidationParameter param);
    }
}
