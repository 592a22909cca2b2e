/*
 * Central sound-effect player reached through static methods that all go through the one instance
 * set in Awake. Callers either play an effect at once or queue one with QueueSound;
 * PlayQueuedSound later plays the queued effect and clears it, and only the newest queued effect
 * survives. ClipForEffect maps an effect type to an inspector clip, picking at random from the
 * list-valued effects. A short repeat guard, shared by both play paths, drops a request for the
 * same effect that was played last until Update has counted 0.05 units of menu time down. The
 * structure and spawn helpers translate game types into effect types, and ClipForBuilding returns
 * music clips for three building types.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    // UI sounds
    public AudioClip buttonPressDown;
    public AudioClip buttonPressUp;
    public AudioClip closeMenu;
    public AudioClip completeTutorialStep;
    public AudioClip objectHover;
    public AudioClip openMenu;
    /// <summary>
    /// List-valued sounds are variations; RandomClip picks one per play, and an empty or null list
    /// plays nothing.
    /// </summary>
    public List<AudioClip> rotateCursor;

    // World sounds
    public AudioClip activateSwitch;
    public AudioClip barrierGateDown;
    public AudioClip barrierGateUp;
    public List<AudioClip> buildBlock;
    public List<AudioClip> buildBuilding;
    public AudioClip destroyBlock;
    public List<AudioClip> destroyBuilding;
    public List<AudioClip> destroyWoodBlock;
    public AudioClip placeBuildingError;
    public List<AudioClip> placeFootPath;
    public List<AudioClip> placeRoad;
    public List<AudioClip> placeWoodStructure;
    public AudioClip removeWorker;
    public AudioClip spawnWorker;
    public AudioClip terrainDig;
    public AudioClip upgradeBuilding;
    public List<AudioClip> sellGoods;

    // Music
    public AudioClip crusher;
    public AudioClip market;
    public AudioClip house;

    /// <summary>
    /// Holds at most one pending effect, so queuing twice before PlayQueuedSound keeps only the
    /// second.
    /// </summary>
    SoundEffectType queuedType;
    /// <summary>
    /// Every static member dereferences this, so a SoundManager must have run Awake before any of
    /// them is called; a later Awake replaces it.
    /// </summary>
    static SoundManager instance;

    /// <summary>
    /// Last effect played while the guard is active; it is reset to None when lastPlayedCountdown
    /// runs out.
    /// </summary>
    SoundEffectType lastPlayedMenuEffect;
    /// <summary>
    /// When false, plays never set the guard, so repeats in the same frame all sound.
    /// </summary>
    public static bool suppressDuplicateSounds = true;
    /// <summary>
    /// Remaining guard time, counted in menu time rather than game time, so the guard still expires
    /// while the game is paused.
    /// </summary>
    float lastPlayedCountdown;

    public static SoundManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        // prevent frame spamming of menu sounds
        if (lastPlayedCountdown > 0)
        {
            // Example: set to 0.05, then frames of 0.02 menu time leave 0.03, 0.01 and -0.01, and
            // the guard clears on the third frame.
            lastPlayedCountdown -= TimeManager.deltaMenuTime;
            if (lastPlayedCountdown <= 0)
            {
                lastPlayedMenuEffect = SoundEffectType.None;
            }
        }
    }

    public static void QueueSound (SoundEffectType type)
    {
        // Passing None does not clear an already queued effect; StructureType.None reaches here as
        // None, so it queues nothing.
        if (type != SoundEffectType.None)
            instance.queuedType = type;
    }

    public static void QueueBuildSound (StructureType type)
    {
        QueueSound(EffectForBuildStructure(type));
    }

    public static void QueueRemoveSound(StructureType type)
    {
        QueueSound(EffectForRemoveStructure(type));
    }

    public static void PlayQueuedSound()
    {
        // Clearing after playing makes each queued effect play once, however often this is called.
        if (instance.queuedType != SoundEffectType.None)
        {
            PlaySoundEffect(instance.queuedType);
            instance.queuedType = SoundEffectType.None;
        }
    }

    public static void PlaySoundEffect (SoundEffectType type)
    {
        // Only the most recent effect is compared, so A, B, A within 0.05 plays all three, while
        // A, A plays once.
        if (type == instance.lastPlayedMenuEffect)
            return;

        // Null comes back both for types with no mapping and for clips not assigned in the
        // inspector.
        AudioClip clip = instance.ClipForEffect(type);

        // it's ok for this clip to be null - means sound effect is not yet implemented
        if (null != clip)
            Menu.Instance.audioSource.PlayOneShot(clip, Preferences.soundEffectVolume * Preferences.masterVolume);

        if (suppressDuplicateSounds)
        {
            instance.lastPlayedMenuEffect = type;
            // Arming the guard restarts the countdown, so each new effect replaces the last one
            // and gets a fresh 0.05.
            instance.lastPlayedCountdown = 0.05f;
        }
    }
    public static void PlayInterfaceSoundEffect(SoundEffectType type)
    {
        // Uses the same guard state as PlaySoundEffect, so an effect played by one path also
        // blocks it on the other.
        if (type == instance.lastPlayedMenuEffect)
            return;

        // Unlike PlaySoundEffect, this is mixed at the interface volume times the master volume.
        PlayInterfaceClip(instance.ClipForEffect(type));

        if (suppressDuplicateSounds)
        {
            instance.lastPlayedMenuEffect = type;
            instance.lastPlayedCountdown = 0.05f;
        }
    }
    /// <summary>
    /// Plays any clip at interface volume with no duplicate guard; a null clip is ignored.
    /// </summary>
    public static void PlayInterfaceClip(AudioClip clip)
    {
        if (null != clip)
            Menu.Instance.audioSource.PlayOneShot(clip, Preferences.interfaceVolume * Preferences.masterVolume);
    }

    /// <summary>
    /// Maps an effect type to its clip; any type without a case, None included, returns null.
    /// </summary>
    AudioClip ClipForEffect (SoundEffectType type)
    {
        switch (type)
        {
            case SoundEffectType.ButtonPressDown:
                return buttonPressDown;
            case SoundEffectType.ButtonPressUp:
                return buttonPressUp;
            case SoundEffectType.CloseMenu:
                return closeMenu;
            case SoundEffectType.CompleteTutorialStep:
                return completeTutorialStep;
            case SoundEffectType.OpenMenu:
                return openMenu;
            case SoundEffectType.ObjectHover:
                return objectHover;
            case SoundEffectType.RotateCursor:
                return RandomClip(rotateCursor);

            case SoundEffectType.ActivateSwitch:
                return activateSwitch;
            case SoundEffectType.BarrierGateDown:
                return barrierGateDown;
            case SoundEffectType.BarrierGateUp:
                return barrierGateUp;
            case SoundEffectType.BuildBlock:
                return RandomClip(buildBlock);
            case SoundEffectType.BuildBuilding:
                return RandomClip(buildBuilding);
            case SoundEffectType.DestroyBlock:
                return destroyBlock;
            case SoundEffectType.DestroyBuilding:
                return RandomClip(destroyBuilding);
            case SoundEffectType.DestroyWoodBlock:
                return RandomClip(destroyWoodBlock);
            case SoundEffectType.PlaceFootPath:
                return RandomClip(placeFootPath);
            case SoundEffectType.PlaceRoad:
                return RandomClip(placeRoad);
            case SoundEffectType.PlaceWoodStructure:
                return RandomClip(placeWoodStructure);
            case SoundEffectType.PlaceBuildingError:
                return placeBuildingError;
            case SoundEffectType.RemoveWorker:
                return removeWorker;
            case SoundEffectType.SpawnWorker:
                return spawnWorker;

            case SoundEffectType.SellGoods:
                return RandomClip(sellGoods);

            case SoundEffectType.TerrainDig:
                return terrainDig;

            case SoundEffectType.UpgradeBuilding:
                return upgradeBuilding;
        }
        return null;
    }

    AudioClip RandomClip (List<AudioClip> clipList)
    {
        if (null == clipList)
            return null;

        // Random.Range with int arguments excludes the upper bound, so for 3 clips the index is 0,
        // 1 or 2.
        int size = clipList.Count;
        if (size == 0)
            return null;
        // A single clip is returned without drawing a random number.
        if (size == 1)
            return clipList[0];

        return clipList[UnityEngine.Random.Range(0, size)];
    }

    /// <summary>
    /// Returns the music clip for a building type; Lodge uses the house clip, and every other type
    /// gets null.
    /// </summary>
    public static AudioClip ClipForBuilding (BuildingType type)
    {
        switch (type)
        {
            case BuildingType.Crusher:
                return instance.crusher;
            case BuildingType.Lodge:
                return instance.house;
            case BuildingType.Market:
                return instance.market;
        }
        return null;
    }

    /// <summary>
    /// Foot paths and roads have their own sounds; the listed scaffold-like types, and any other
    /// type except None, get BuildBlock.
    /// </summary>
    public static SoundEffectType EffectForBuildStructure(StructureType type)
    {
        switch (type)
        {
            case StructureType.FootPath:
                return SoundEffectType.PlaceFootPath;
            case StructureType.Road:
                return SoundEffectType.PlaceRoad;

            case StructureType.Support:
            case StructureType.Stairs:
            case StructureType.Chute:
            case StructureType.WoodWall:
            case StructureType.HalfStairs:
            case StructureType.SupportRamp:
            case StructureType.HalfSupportRamp:
            case StructureType.SupportHalf:
            case StructureType.WoodBridge:
            case StructureType.PillarScaffold:
                return SoundEffectType.BuildBlock;
        }
        // None yields None, which QueueSound ignores, so building nothing queues no sound.
        if (type == StructureType.None)
            return SoundEffectType.None;

        return SoundEffectType.BuildBlock;
    }

    /// <summary>
    /// Removing a path or road plays the same clip as placing it; the listed wooden types get the
    /// wood-destroy sound, and any other type except None gets DestroyBlock.
    /// </summary>
    public static SoundEffectType EffectForRemoveStructure(StructureType type)
    {
        switch (type)
        {
            case StructureType.FootPath:
                return SoundEffectType.PlaceFootPath;
            case StructureType.Road:
                return SoundEffectType.PlaceRoad;

            case StructureType.Support:
            case StructureType.Stairs:
            case StructureType.Chute:
            case StructureType.WoodWall:
            case StructureType.HalfStairs:
            case StructureType.SupportRamp:
            case StructureType.HalfSupportRamp:
            case StructureType.SupportHalf:
            case StructureType.WoodBridge:
            case StructureType.PillarScaffold:
                return SoundEffectType.DestroyWoodBlock;
        }
        if (type == StructureType.None)
            return SoundEffectType.None;

        return SoundEffectType.DestroyBlock;
    }


    /// <summary>
    /// Currently only one option for agents (Worker), so this isn't needed yet
    /// </summary>
    public static SoundEffectType EffectForSpawn (ItemType spawnedItemType)
    {
        if (spawnedItemType == ItemType.Worker)
            return SoundEffectType.SpawnWorker;

        return SoundEffectType.SpawnWorker;
    }
}
