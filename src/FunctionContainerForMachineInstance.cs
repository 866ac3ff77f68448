public class FunctionContainerForMachineInstance<T> where T : struct
{
}
