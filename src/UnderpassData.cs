/// <summary>
/// Empty serializable class; it has no fields, so serializing it stores nothing.
/// </summary>
[System.Serializable]
public class UnderpassData
{
}
