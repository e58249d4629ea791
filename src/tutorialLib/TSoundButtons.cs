/*
 * Keeps two on/off button pairs for sounds and music in step with the flags on the injected
 * TSounds. Start shows one button of each pair according to the stored flag. Each press swaps the
 * visible button and inverts the flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using utils;

namespace tutorialLib
{
    public class TSoundButtons : MonoBehaviour
    {
        [Inject] private readonly TSounds _tSounds;

        [SerializeField] private Button _btSettingsSoundOn;
        [SerializeField] private Button _btSettingsSoundOff;
        [SerializeField] private Button _btSettingsMusicOn;
        [SerializeField] private Button _btSettingsMusicOff;
        
        void Start()
        {
            _btSettingsSoundOn.gameObject.SetActive(_tSounds.soundsOn);
            _btSettingsSoundOff.gameObject.SetActive(!_tSounds.soundsOn);
            
            _btSettingsMusicOn.gameObject.SetActive(_tSounds.musicOn);
            _btSettingsMusicOff.gameObject.SetActive(!_tSounds.musicOn);
        }
        
        /// <summary>
        /// Swaps both buttons based on their own current state rather than the flag, so the pair
        /// stays consistent only while exactly one of them is active, as Start leaves it.
        /// </summary>
        public void soundPressed()
        {
            _btSettingsSoundOn.gameObject.SetActive(!_btSettingsSoundOn.gameObject.activeSelf);
            _btSettingsSoundOff.gameObject.SetActive(!_btSettingsSoundOff.gameObject.activeSelf);
            _tSounds.soundsOn = !_tSounds.soundsOn;
        
        }
        
        public void musicPressed()
        {
            _btSettingsMusicOn.gameObject.SetActive(!_btSettingsMusicOn.gameObject.activeSelf);
            _btSettingsMusicOff.gameObject.SetActive(!_btSettingsMusicOff.gameObject.activeSelf);
            _tSounds.musicOn = !_tSounds.musicOn;
        }
    }
}
