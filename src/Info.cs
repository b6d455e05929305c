/// <summary>
/// Holds one description string, with a parameterless constructor.
/// </summary>
public class Info {
	public string description;

    public Info() { }
}
