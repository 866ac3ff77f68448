public class MachineMenuWithInventoryUI<T> : UIMenu where T : struct
{
}
