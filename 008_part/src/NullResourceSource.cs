/// <summary>
/// Holds no state or behavior; its only member is an empty parameterless constructor.
/// </summary>
internal class NullResourceSource {

	public NullResourceSource() {
	}
}
