namespace DrameLio.Data
{
    /// <summary>
    /// A user of a file-based translation memory, by name. A name converts to its user, and two
    /// users of one name are equal.
    /// </summary>
    public class FileTMUser
    {
        public FileTMUser(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public static implicit operator FileTMUser(string name)
        {
            return new FileTMUser(name);
        }

        public override bool Equals(object obj)
        {
            FileTMUser user = obj as FileTMUser;
            return user != null && user.Name == Name;
        }

        public override int GetHashCode()
        {
            return (Name == null) ? 0 : Name.GetHashCode();
        }
    }
}
