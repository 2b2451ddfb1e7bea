// Stand-in for the language platform's proxy contracts (Garletor.LanguagePlatform.Core.Tokenization.Proxies):
// the mark of an entity known by a name (nothing reads a member of it).
namespace Garletor.LanguagePlatform.Core.Tokenization.Proxies
{
    public interface INamedEntity
    {
    }
}
