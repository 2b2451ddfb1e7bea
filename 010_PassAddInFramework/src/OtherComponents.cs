namespace Pass.AddIn.Framework
{
    /// <summary>
    /// Component tags that the bridge loads but calls no method on.
    /// </summary>
    public abstract class CustomGUI : AddInComponentWithInstance
    {
    }

    public abstract class ExternalTools : AddInComponentWithInstance
    {
    }

    public abstract class CustomProperties : AddInComponentWithInstance
    {
    }

    public abstract class Segmentation : AddInComponentWithInstance
    {
    }

    public abstract class ResourceDisplays : AddInComponentWithInstance
    {
    }
}
