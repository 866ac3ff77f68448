/// <summary>
/// Delegate that updates a machine's audio from its instance and streamed data, both passed by
/// reference.
/// </summary>
public delegate bool UpdateAudioStateFunction<T, V>(ref T inst, ref StreamedMachineData<T, V> streamedData) where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>;
