public enum ResType
{
	None,
	Plants
}
