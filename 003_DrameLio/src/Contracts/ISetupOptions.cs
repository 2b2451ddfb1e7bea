using System;

namespace DrameLio.Contracts
{
    /// <summary>
    /// Interface for the add-in's general options, loaded from and saved to the settings file
    /// beside the language pairs
    /// </summary>
    public interface ISetupOptions : IBaseSetup, ICloneable
    {
    }
}
