// Stand-in for the language platform's stored-object identity (Garletor.LanguagePlatform.Core): the
// number and Guid a store gives each object it holds.
using System;

namespace Garletor.LanguagePlatform.Core
{
    public class PersistentObjectToken
    {
        public PersistentObjectToken()
        {
        }

        public PersistentObjectToken(int id, Guid guid)
        {
            Id = id;
            Guid = guid;
        }

        public int Id { get; set; }

        public Guid Guid { get; set; }

        public override string ToString()
        {
            return string.Format("{0}/{1}", Id, Guid);
        }
    }

    /// <summary>An object a store holds under a token.</summary>
    [Serializable]
    public abstract class PersistentObject
    {
        public PersistentObjectToken ResourceId { get; set; }
    }
}
