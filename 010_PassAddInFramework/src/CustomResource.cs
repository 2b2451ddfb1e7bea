namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Manages the Add-In custom resources (tag customresource).
    /// </summary>
    public abstract class CustomResource : AddInComponentWithInstance
    {
        public virtual uint GetCommonTag(int index, ref string name, ref string tagLeft, ref string tagRight, int reason, int flags)
        {
            return 1;
        }
    }
}
