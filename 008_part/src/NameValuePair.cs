/// <summary>
/// Mutable pair of name and value strings, set by the constructor.
/// </summary>
internal class NameValuePair
{
	public string Name;

	public string Value;

	public NameValuePair(string d, string e)
	{
		this.Name = d;
		this.Value = e;
	}
}
