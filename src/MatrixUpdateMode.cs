/// <summary>
/// Lists three matrix update modes: None, Offset and Complex.
/// </summary>
public enum MatrixUpdateMode
{
    None,
    Offset,
    Complex
}
