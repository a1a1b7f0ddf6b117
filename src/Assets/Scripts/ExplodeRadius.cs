/*
 * Tracks which objects on layer 9 are inside this trigger by keeping them in the ExplodeMonsters
 * list of the Spell on the root object. When PlaySound is set, it also fades the AudioSource
 * volume toward a level proportional to that count. The trigger callbacks keep the list current,
 * and Update reads its count every frame.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
    public class ExplodeRadius : MonoBehaviour
    {
        [FormerlySerializedAs("Play_sound")] 
        public bool PlaySound = false;
        [FormerlySerializedAs("Sound_volume_per_monster")] 
        public float SoundVolumePerMonster;
        [FormerlySerializedAs("Sound_volume_grow_speed")] 
        public float SoundVolumeGrowSpeed;
        
        private float _targetSoundVolume;
        private float _currentSoundVolume;

        
        /// <summary>
        /// This callback fires on every physics step while an object stays inside, so the Contains
        /// check keeps each layer-9 object in the list at most once.
        /// </summary>
        void OnTriggerStay2D(Collider2D other)
        {
            if (other.gameObject.layer == 9 &&
                transform.root.GetComponent<Spell>() != null &&
                !transform.root.GetComponent<Spell>().ExplodeMonsters.Contains(other.gameObject))
            {
                transform.root.GetComponent<Spell>().ExplodeMonsters.Add(other.gameObject);
            }
        }

        void OnTriggerExit2D(Collider2D other)
        {
            if (other.gameObject.layer == 9)
            {
                transform.root.GetComponent<Spell>().ExplodeMonsters.Remove(other.gameObject);
            }
        }

        private void ChangeTargetSoundVolume(int monsterCount)
        {
            // Example: 4 monsters at 0.3 per monster gives 1.2, which is capped at full volume 1.
            _targetSoundVolume = monsterCount*SoundVolumePerMonster;
            if (_targetSoundVolume > 1f) _targetSoundVolume = 1f;
        }
        
        private void Update()
        {
            if (PlaySound)
            {
                ChangeTargetSoundVolume(transform.root.GetComponent<Spell>().ExplodeMonsters.Count);
            }

            if (PlaySound)
            {
                var soundChanged = false;

                // Volume moves toward the target by at most SoundVolumeGrowSpeed per second; e.g.
                // speed 2 at 0.02 s per frame steps 0.04. Within 0.01 of the target it snaps to
                // the exact value, and the AudioSource is only written on frames where the volume
                // changed.
                if (Mathf.Abs(_targetSoundVolume - _currentSoundVolume) >= 0.01f)
                {
                    _currentSoundVolume += Mathf.Clamp(_targetSoundVolume - _currentSoundVolume, -SoundVolumeGrowSpeed*Time.deltaTime, SoundVolumeGrowSpeed*Time.deltaTime);
                    soundChanged = true;
                }
                else if (_currentSoundVolume != _targetSoundVolume)
                {
                    _currentSoundVolume = _targetSoundVolume;
                    soundChanged = true;
                }

                if (soundChanged)
                {
                    // The fade level is scaled by the player's saved sound setting before it is
                    // applied.
                    gameObject.GetComponent<AudioSource>().volume = _currentSoundVolume * Save.SoundVolume;
                }
            }
        }
    }
}
