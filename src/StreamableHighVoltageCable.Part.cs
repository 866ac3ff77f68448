public partial class StreamableHighVoltageCable
{
    /// <summary>
    /// Cable mesh held by this streamed cable, public for other code to set or read.
    /// </summary>
    public BezierCableMesh cloneCableMesh;
}
