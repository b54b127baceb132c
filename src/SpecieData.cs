/// <summary>
/// Holds a species name and a speed value, both set by callers.
/// </summary>
public class SpecieData {
    public string name;
    public float speed;

    public SpecieData() { }
}
