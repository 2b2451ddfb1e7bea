/// <summary>
/// Empty type with no state beyond its parameterless constructor.
/// </summary>
internal class BlankRecord
{
	
	public BlankRecord()
	{
	}
}
