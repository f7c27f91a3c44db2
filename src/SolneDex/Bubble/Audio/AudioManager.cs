/*
 * Controls game music and sound effects through the Fabric audio library and keeps the two mute
 * settings in PlayerPrefs. Awake fills a static table of effect event names once, and later
 * instances reuse it. OnFinishPreSetup looks up the music switch component and reapplies the saved
 * mute states. Music calls go through that switch component or through posted "Music" events.
 * Effects are posted by name with the main audio listener's game object as source.
 */
using Fabric;
using UnityEngine;


namespace SolneDex.Bubble.Audio {
    public class AudioManager : SystemService {
        private SwitchComponent _musicSwitchComponent;

        public AudioManager() {
        }

        private void Awake() {
            CacheSfxSoundEventName();
        }

        private static string[] _sfxSoundTypeEventName;
        private static void CacheSfxSoundEventName() {
            if (_sfxSoundTypeEventName != null )
                return;

            // Slot 0 stays null and slots 1 to 64 hold the enum names. A type of 0 therefore maps
            // to a null event name, and a value above 64 throws when looked up.
            _sfxSoundTypeEventName = new string[ 65 ];
    		for (int i = 1; i < 65; i++) {
    			var type = (SfxSoundType)i;
                _sfxSoundTypeEventName[i] = type.ToString();
    		}
    	}

        public override void OnFinishPreSetup() {            
            _musicSwitchComponent = GetFabricManager.Instance().GetComponentByName("Audio_Music") as SwitchComponent;

            SetMusicMute( IsPrefsMusicMute() );
            SetSfxMute( IsPrefsSfxMute() );

            base.OnFinishPreSetup();
        }

 		public bool IsPrefsMusicMute() {
            // A key that was never written reads as 0, so both music and effects start unmuted.
            return PlayerPrefs.GetInt( "Music_Mute" ) != 0;
        }

        void SetPrefMusicMute(bool mute) {
            PlayerPrefs.SetInt( "Music_Mute", mute ? 1 : 0 );
        }

        public bool IsPrefsSfxMute() {
            return PlayerPrefs.GetInt( "Sfx_Mute" ) != 0;
        }
        
        void SetPrefSfxMute(bool mute) {
            PlayerPrefs.SetInt( "Sfx_Mute", mute ? 1 : 0 );
        }        

        public void ResumeMusic() {
            if( !_musicSwitchComponent.IsPlaying() ) // if pausing, resume
    		{
                var go = SingletonMonoBehavior<MainAudioListener>.Instance.gameObject;
                EventManager.Instance.PostEvent("Music", EventAction.PlaySound, go);
            }
        }
            
        public void StopMusic() {
            _musicSwitchComponent.Stop();
        }

        public void PlayMusic( MusicType type ) {
            var strName = MusicTypeToName(type);

    		// The switch event is posted only when the selected component's name differs; a type
    		// named X becomes "Music_X". Either way, ResumeMusic then starts playback if nothing
    		// is playing.
    		if (_musicSwitchComponent._selectedComponent == null || _musicSwitchComponent._selectedComponent.name != strName)
    		{
                var go = SingletonMonoBehavior<MainAudioListener>.Instance.gameObject;
                EventManager.Instance.PostEvent("Music", EventAction.SetSwitch, strName, go);
            }

            ResumeMusic();
        }

        public void PlaySound( SfxSoundType type, GameObject fromObject = null ) {
            var strName = SfxSoundTypeToEventName( type );
            fromObject = SingletonMonoBehavior<MainAudioListener>.Instance.gameObject;
            EventManager.Instance.PostEvent( strName, fromObject );
        }

        public void SetSfxMute(bool mute) {
            var playSceneGroup = GetFabricManager.Instance().GetComponentByName("Audio_PlaySceneSfx") as GroupComponent;
            // Each group is muted only if it is found as a GroupComponent, while the preference is
            // saved in every case.
            if( playSceneGroup != null ) playSceneGroup.Mute = mute;

            var dialogGroup = GetFabricManager.Instance().GetComponentByName("Audio_DialogSfx") as GroupComponent;
            if( dialogGroup != null ) dialogGroup.Mute = mute;

            SetPrefSfxMute(mute);
        }

        public static string SfxSoundTypeToEventName( SfxSoundType type ) {
            return _sfxSoundTypeEventName[ (int)type ];
        }

        public static string MusicTypeToName(MusicType type) {
			return "Music_" + type.ToString();
        }

        public void SetMusicVolume(float volume) {
            _musicSwitchComponent.SetVolume( volume );
        }

        public void SetMusicMute(bool mute) {
            _musicSwitchComponent.Mute = mute;
            SetPrefMusicMute(mute);
        }
    }
}
