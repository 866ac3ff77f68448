using FMOD.Studio;

public partial class AudioManager {

	public void Initialize() {
		_audioDefines = audioDefines;
		CompileAudioClipLookup();
	}

	public void ReleaseOnStop(EventInstance eventInstance) {
		eventInstance.release();
	}

	public void ReleaseOnStop(EventInstance eventInstance, STOP_MODE stopMode) {
		eventInstance.stop(stopMode);
		eventInstance.release();
	}
}
