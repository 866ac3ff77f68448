public interface IMachineInstanceRef
{
    bool isValid { get; }

    GenericMachineInstanceRef GetGenericRef();
}
