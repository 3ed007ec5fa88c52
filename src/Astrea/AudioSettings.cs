/*
 * Drives three volume channels (master, music and effects). Each channel has a slider, a
 * percentage label and an on/off toggle, all bound to an FMOD VCA. InitializeSounds must run
 * first: it fetches the VCAs, restores each channel from SaveSystem, and snapshots the UI into the
 * cache fields. The public Set and Toggle methods apply changes live to the VCAs.
 * ResetAudioSettings rolls the UI and VCAs back to the snapshot, and SaveAudioSetting takes a
 * fresh snapshot and writes it to SaveSystem.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FMODUnity;
using NaughtyAttributes;

namespace Astrea
{
    public class AudioSettings : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Canvas audioCanvas;

        [Header("Master")]
        [SerializeField] private TextMeshProUGUI masterText;

        [SerializeField] private Slider masterSlider;

        [SerializeField] private Toggle masterToggle;

        private FMOD.Studio.VCA masterVCA;

        [Header("BGM")]
        [SerializeField] private TextMeshProUGUI bgmText;

        [SerializeField] private Slider bgmSlider;

        [SerializeField] private Toggle bgmToggle;

        private FMOD.Studio.VCA bgmVCA;

        [Header("SFX")]
        [SerializeField] private TextMeshProUGUI sfxText;

        [SerializeField] private Slider sfxSlider;

        [SerializeField] private Toggle sfxToggle;

        private FMOD.Studio.VCA sfxVCA;

        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        /// <summary>
        /// These hold the last loaded or saved UI state. The mute caches store Toggle.isOn, so true
        /// means the channel is audible.
        /// </summary>
        private float masterVolumeCache;
        private bool masterMuteCache;
        private float bgmVolumeCache;
        private bool bgmMuteCache;
        private float sfxVolumeCache;
        private bool sfxMuteCache;

        public void InitializeSounds()
        {
            masterVCA = GetVCA("master_fader");
            bgmVCA = GetVCA("music_fader");
            sfxVCA = GetVCA("sfx_fader");

            InitializeVolume(masterText, masterSlider, masterToggle, masterVCA, saveSystem.MasterVolumeSaveString, saveSystem.MasterMuteSaveString);
            InitializeVolume(bgmText, bgmSlider, bgmToggle, bgmVCA, saveSystem.BgmVolumeSaveString, saveSystem.BgmMuteSaveString);
            InitializeVolume(sfxText, sfxSlider, sfxToggle, sfxVCA, saveSystem.SfxVolumeSaveString, saveSystem.SfxMuteSaveString);

            CacheValues();
        }

        /// <summary>
        /// Builds the Studio VCA path, so "master_fader" becomes "vca:/master_fader".
        /// </summary>
        private FMOD.Studio.VCA GetVCA(string vcaName) => RuntimeManager.GetVCA($"vca:/{vcaName}");

        /// <summary>
        /// Restores one channel. A missing volume key leaves the slider at 1 (100%). A stored mute
        /// flag of true, or no flag at all, turns the toggle on and plays at the slider volume. A
        /// stored false turns the toggle off and sets the VCA to 0 without touching the slider, so
        /// the remembered volume survives.
        /// </summary>
        private void InitializeVolume(TextMeshProUGUI text, Slider slider, Toggle toggle, FMOD.Studio.VCA volumeVCA, string volumeKey, string muteKey)
        {
            float volume = 1;
            if (saveSystem.HasKeyOnPlayerPrefs(volumeKey))
            {
                volume = saveSystem.LoadVolume(volumeKey);
            }

            slider.value = volume;
            text.text = GetClampedValueText(slider.value);

            if (saveSystem.HasKeyOnPlayerPrefs(muteKey))
            {
                if (saveSystem.LoadMute(muteKey))
                {
                    volumeVCA.setVolume(volume);
                    toggle.isOn = true;
                }
                else
                {
                    volumeVCA.setVolume(0);
                    toggle.isOn = false;
                }
            }
            else
            {
                volumeVCA.setVolume(volume);
                toggle.isOn = true;
            }
        }

        public void SetMasterVolume(float value) => SetVolume(value, masterVCA, masterToggle, masterText);

        public void ToggleMaster(bool toggle) => ToggleSound(toggle, masterVCA, masterSlider);

        public void SetBGMVolume(float value) => SetVolume(value, bgmVCA, bgmToggle, bgmText);

        public void ToggleBgm(bool toggle) => ToggleSound(toggle, bgmVCA, bgmSlider);

        public void SetSFXVolume(float value) => SetVolume(value, sfxVCA, sfxToggle, sfxText);

        public void ToggleSfx(bool toggle) => ToggleSound(toggle, sfxVCA, sfxSlider);

        /// <summary>
        /// The label always follows the slider, but the VCA only changes while the toggle is on.
        /// Dragging a switched-off channel keeps it silent until ToggleSound applies slider.value.
        /// </summary>
        private void SetVolume(float value, FMOD.Studio.VCA volumeVCA, Toggle toggle, TextMeshProUGUI text)
        {
            if (toggle.isOn)
            {
                volumeVCA.setVolume(value);
            }

            text.text = GetClampedValueText(value);
        }

        /// <summary>
        /// On sends the current slider value to the VCA and off sends 0; the slider itself is left
        /// unchanged.
        /// </summary>
        private void ToggleSound(bool toggle, FMOD.Studio.VCA volumeVCA, Slider slider) => volumeVCA.setVolume(toggle ? slider.value : 0);

        private void SaveVolume(string volumeKey, float value) => saveSystem.SaveVolume(volumeKey, value);

        private void SaveMute(string muteKey, bool value) => saveSystem.SaveMute(muteKey, value);

        /// <summary>
        /// Formats a 0 to 1 volume as a whole percent, so 0.456 becomes 45.6 and is shown as "46".
        /// </summary>
        private string GetClampedValueText(float value) => (value * 100).ToString("F0");

        public void AudioTabPressed()
        {
            audioCanvas.gameObject.SetActive(true);
            audioCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            audioCanvas.gameObject.SetActive(false);
            audioCanvas.enabled = false;
        }

        private void CacheValues()
        {
            CacheVolume(masterSlider, ref masterVolumeCache);
            CacheVolume(bgmSlider, ref bgmVolumeCache);
            CacheVolume(sfxSlider, ref sfxVolumeCache);
            CacheMute(masterToggle, ref masterMuteCache);
            CacheMute(bgmToggle, ref bgmMuteCache);
            CacheMute(sfxToggle, ref sfxMuteCache);
        }

        private void CacheVolume(Slider slider, ref float valueCache) => valueCache = slider.value;

        private void CacheMute(Toggle toggle, ref bool valueCache) => valueCache = toggle.isOn;

        /// <summary>
        /// Sliders and toggles are set before the Set calls, so SetVolume sees the restored toggle
        /// state. The Toggle calls run last, so the final VCA level follows the toggle. For
        /// example, with a cached 0.4 and toggle off, SetMasterVolume skips the VCA and labels
        /// "40", then ToggleMaster(false) sets the VCA to 0.
        /// </summary>
        public void ResetAudioSettings()
        {
            masterSlider.value = masterVolumeCache;
            bgmSlider.value = bgmVolumeCache;
            sfxSlider.value = sfxVolumeCache;

            masterToggle.isOn = masterMuteCache;
            bgmToggle.isOn = bgmMuteCache;
            sfxToggle.isOn = sfxMuteCache;

            SetMasterVolume(masterVolumeCache);
            SetBGMVolume(bgmVolumeCache);
            SetSFXVolume(sfxVolumeCache);

            ToggleMaster(masterMuteCache);
            ToggleBgm(bgmMuteCache);
            ToggleSfx(sfxMuteCache);
        }

        /// <summary>
        /// Recaches from the UI first, so the values written and the later reset point are both the
        /// current UI state.
        /// </summary>
        public void SaveAudioSetting()
        {
            CacheValues();

            SaveVolume(saveSystem.MasterVolumeSaveString, masterVolumeCache);
            SaveVolume(saveSystem.BgmVolumeSaveString, bgmVolumeCache);
            SaveVolume(saveSystem.SfxVolumeSaveString, sfxVolumeCache);

            SaveMute(saveSystem.MasterMuteSaveString, masterMuteCache);
            SaveMute(saveSystem.BgmMuteSaveString, bgmMuteCache);
            SaveMute(saveSystem.SfxMuteSaveString, sfxMuteCache);
        }
    }
}
