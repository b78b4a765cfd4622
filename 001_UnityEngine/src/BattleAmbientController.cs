/*
 * Keeps looping ambient sounds alive by sound name, counting owners per sound. Until the battle
 * starts, AddAmbient only queues requests in delayed. OnBattleStarted then flushes that queue and
 * switches to direct registration. Three dictionaries share the state: owners per sound name,
 * sound names per owner, and one Audio per name. A sound's Audio is created for its first owner
 * and destroyed when its last owner is removed, and sound volume setting changes are pushed to
 * every live Audio.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleAmbientController : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// False until the battle starts; once set it is never reset, so every later add registers and
    /// plays at once.
    /// </summary>
    private bool registerImmediately;
    /// <summary>
    /// Pending requests in call order; a repeated owner and name pair is kept here and only
    /// rejected when it is replayed.
    /// </summary>
    private List<DelayedAmbientAudio> delayed = new List<DelayedAmbientAudio>();

    /// <summary>
    /// Both owner indexes must stay in step, and registeredAudio holds at most one Audio per name.
    /// Example: owners A and B add the same name, which gives one Audio; removing A keeps it
    /// playing, and removing B destroys it.
    /// </summary>
    private Dictionary<string, HashSet<object>> registeredOwnersBySoundName = new Dictionary<string, HashSet<object>>();
    private Dictionary<object, List<string>> registeredSoundNamesByOwner = new Dictionary<object, List<string>>();
    private Dictionary<string, Audio> registeredAudio = new Dictionary<string, Audio>();

    #endregion

    #region Methods

    void Awake()
    {
        GlobalSettingsController.current.SoundVolume.onValueChanged += OnVolumeChanged;
        BattleController.RunWhenStarted(OnBattleStarted);
    }
    private void OnBattleStarted()
    {
        // Calling the handler with the current round index flushes the queue at battle start
        // instead of after the first completed round; the index itself is not used.
        OnRoundCompleted(BattleController.Team.round.index);
        BattleController.Team.onRoundCompleted += OnRoundCompleted;
    }

    private void OnRoundCompleted(uint index)
    {
        if (!registerImmediately)
        {
            registerImmediately = true;

            // Replays from last to first, so queued sounds register in reverse order; removing at
            // the tail keeps the remaining indices valid.
            for (int i = delayed.Count - 1; i >= 0; i--)
            {
                DelayedAmbientAudio item = delayed[i];
                delayed.RemoveAt(i);
                AddAmbient(item.owner, item.soundName);
            }
            delayed.Clear();
        }
    }

    void OnDestroy()
    {
        if (BattleController.isInitialized)
        {
            BattleController.Team.onRoundCompleted -= OnRoundCompleted;
        }
        GlobalSettingsController.current.SoundVolume.onValueChanged -= OnVolumeChanged;
        // The collections are null after this, so AddAmbient and RemoveAmbient must not be called
        // on a destroyed controller.
        if (delayed != null)
        {
            delayed.Clear();
            delayed = null;
        }
        if (registeredOwnersBySoundName != null)
        {
            registeredOwnersBySoundName.Clear();
            registeredOwnersBySoundName = null;
        }
        if (registeredSoundNamesByOwner != null)
        {
            registeredSoundNamesByOwner.Clear();
            registeredSoundNamesByOwner = null;
        }
        if (registeredAudio != null)
        {
            registeredAudio.Clear();
            registeredAudio = null;
        }
    }

    /// <summary>
    /// The new setting value is written straight into each Audio's volume; entries that compare
    /// equal to null are skipped.
    /// </summary>
    private void OnVolumeChanged(float volume01)
    {
        foreach (var audio in registeredAudio.Values)
        {
            if (audio != null)
            {
                audio.volume = volume01;
            }
        }
    }

    #region Add

    /// <summary>
    /// An unknown id returns false and queues nothing; otherwise the entity's Name goes to the
    /// string overload.
    /// </summary>
    public bool AddAmbient(object owner, int soundId)
    {
        SoundEntity soundEntity = GameDictionaries.GetEntityById<int, SoundEntity>(soundId);

        if (soundEntity == null)
        {
            return false;
        }

        return AddAmbient(owner, soundEntity.Name);
    }

    /// <summary>
    /// Returns true when the request is queued or newly registered, and false for a null owner, an
    /// empty name, or an owner already registered for that name.
    /// </summary>
    public bool AddAmbient(object owner, string soundName)
    {
        if (owner == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(soundName))
        {
            return false;
        }

        if (registerImmediately)
        {
            HashSet<object> owners = null;
            if (!registeredOwnersBySoundName.TryGetValue(soundName, out owners))
            {
                owners = new HashSet<object>();
                registeredOwnersBySoundName.Add(soundName, owners);
            }
            if (!owners.Contains(owner))
            {
                owners.Add(owner);

                List<string> names = null;
                if (!registeredSoundNamesByOwner.TryGetValue(owner, out names))
                {
                    names = new List<string>();
                    registeredSoundNamesByOwner.Add(owner, names);
                }
                names.Add(soundName);

                Audio audio = null;
                if (!registeredAudio.TryGetValue(soundName, out audio))
                {
                    // If instantiation yields null, the owner stays recorded without an Audio, and
                    // the next new owner of that name tries to instantiate again.
                    audio = GlobalSoundController.Instantiate(soundName);
                    if (audio != null)
                    {
                        audio.transform.SetParent(transform);
                        audio.loop = true;
                        // Looping with destroyOnStop off keeps the instance parented here until
                        // RemoveAmbient destroys it.
                        audio.destroyOnStop = false;
                        audio.Play();                        
                        registeredAudio.Add(soundName, audio);
                    }
                }

                return true;
            }
            return false;
        }
        else
        {
            delayed.Add(new DelayedAmbientAudio(owner, soundName));
            return true;
        }
    }
    #endregion

    #region Remove

    /// <summary>
    /// Walks the owner's name list backwards because each inner call removes from that same list
    /// and may drop it from the dictionary. Returns false when the owner has nothing registered.
    /// </summary>
    public bool RemoveAmbient(object owner)
    {
        if (owner == null)
        {
            return false;
        }

        List<string> names = null;
        if (!registeredSoundNamesByOwner.TryGetValue(owner, out names))
        {
            return false;
        }

        for (int i = names.Count - 1; i >= 0; i--)
        {
            var soundName = names[i];
            RemoveAmbient(owner, soundName);
        }

        return true;
    }

    /// <summary>
    /// Returns true whenever the name is registered, even if this owner was not among its owners;
    /// the Audio is destroyed only when the name's owner set becomes empty.
    /// </summary>
    public bool RemoveAmbient(object owner, string soundName)
    {
        if (owner == null)
        {
            return false;
        }

        if (string.IsNullOrEmpty(soundName))
        {
            return false;
        }

        bool found = false;

        HashSet<object> owners = null;
        if (!registeredOwnersBySoundName.TryGetValue(soundName, out owners))
        {
            return false;
        }
        if (owners.Contains(owner))
        {
            owners.Remove(owner);
        }
        // found means the last owner is gone, so the shared Audio for this name can be destroyed
        // below.
        if (owners.Count == 0)
        {
            registeredOwnersBySoundName.Remove(soundName);
            found = true;
        }

        List<string> names = null;
        if (registeredSoundNamesByOwner.TryGetValue(owner, out names))
        {
            if (names.Contains(soundName))
            {
                names.Remove(soundName);
            }
            if (names.Count == 0)
            {
                registeredSoundNamesByOwner.Remove(owner);
            }
        }

        if (found)
        {
            Audio audio = null;
            if (registeredAudio.TryGetValue(soundName, out audio))
            {
                audio.DestroySelf();
                registeredAudio.Remove(soundName);
            }
        }
        return true;
    }

    #endregion

    #endregion

    #region Structs

    /// <summary>
    /// An add request captured before battle start and replayed through AddAmbient by
    /// OnRoundCompleted.
    /// </summary>
    private struct DelayedAmbientAudio
    {
        public object owner;
        public string soundName;
        public DelayedAmbientAudio(object owner, string soundName)
        {
            this.owner = owner;
            this.soundName = soundName;
        }
    }

    #endregion
}
