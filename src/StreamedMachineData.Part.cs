public partial struct StreamedMachineData<T, V>
{
    /// <summary>
    /// Integer audio state, stored exactly as SetAudioState receives it; the code here gives its
    /// values no meaning.
    /// </summary>
    public int audioState;

    public void SetAudioState(int state)
    {
        audioState = state;
    }
}
