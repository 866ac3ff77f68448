public class ProceduralBuilder
{
}
