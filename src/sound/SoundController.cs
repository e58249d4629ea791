/*
 * Chooses between kitchen and map music by reacting to game change events. It keeps three flags
 * that record which music is playing and whether training mode is active. The flags decide which
 * events may start or stop music, and actual playback goes to the TSounds instance resolved from
 * the container.
 */
using Engine;
using System;
using Zenject;
using utils;

namespace sound
{
    public class SoundController
    {
        private ILog _log;
        private TSounds _tSounds;
        private DiContainer _container;
        private Boolean _isKitchenMusicPlaing;
        private Boolean _isMapMusicPlaing;
        private Boolean _isTrainingModeMusicPlaing;
        /// <summary>
        /// Zenject calls this after construction. It subscribes to the game's OnChanged event,
        /// which requires app.Game.instance to exist by then.
        /// </summary>
        [Inject]
        public void Construct(DiContainer container, ILog log)
        {
            _container = container;
            _log = log;
            _tSounds = _container.Resolve<TSounds>();
            app.Game.instance.OnChanged += onGameChangeEventHandler;
        }

        private void onGameChangeEventHandler(String eType, System.Object data, System.Object arg3)
        {
            // kitchenId is one above the user level, and only levels up to 7 count as kitchens:
            // level 7 gives kitchenId 8 and isKitchen true, while level 8 gives 9 and false.
            var kitchenId = app.Game.instance.user.level + 1;
            bool isKitchen = kitchenId < 9;
            switch (eType)
            {
                case "INGAME_START":
                    SoundVO soundVO = (SoundVO)data;
                    _isTrainingModeMusicPlaing = soundVO.training;
                    // Kitchen music starts only if none is playing yet, while a non-kitchen id
                    // restarts playback on every start event.
                    if (isKitchen && _isKitchenMusicPlaing == false)
                    {
                        _isKitchenMusicPlaing = true;
                        _tSounds.playKitchenMusic(kitchenId);
                    }
                    else if (!isKitchen)
                    {
                        _isMapMusicPlaing = false;
                        _tSounds.playKitchenMusic(kitchenId);
                    }
                    break;
                case "MAP_NAVIGATOR_SHOW_PAGE":
                    if (_isKitchenMusicPlaing == false && _isMapMusicPlaing == false && _isTrainingModeMusicPlaing == false)
                    {
                        _isMapMusicPlaing = true;
					    _tSounds.playMapMusic(((int) data));
                    }
                    break;
                case "RETRY_RECIPE":
                    _isTrainingModeMusicPlaing = true;
                    break;
                case "STOP_ALL_SOUNDS": 
                    {
                      if (_isTrainingModeMusicPlaing)
                      {
                          return;
                      }
                      // The cast of data to SoundVO is reached only when a kitchen track is
                      // playing on a kitchen level; in other cases data is not read.
                      if (!isKitchen || _isKitchenMusicPlaing == false || ((SoundVO)data).lose)
                    {
                        _tSounds.stopAllSounds();
                        _isMapMusicPlaing = false;
                        _isKitchenMusicPlaing = false;
                    }
                    break;
                    }
                case "EXIT_TRAINING_MODE":
                case "INGAME_END":
                    _isKitchenMusicPlaing = false;
                    // Leaving training stops everything and switches to map music for the current
                    // kitchenId.
                    if (_isTrainingModeMusicPlaing)
                    {
                        _isTrainingModeMusicPlaing = false;
                        _tSounds.stopAllSounds();
                        _isMapMusicPlaing = true;
                        _tSounds.playMapMusic(kitchenId);
                    }
                    break;
            }
        }
    }

    public class SoundVO{
        public bool shop = false, ingame = false, training = false,lose = false;

    }
}
