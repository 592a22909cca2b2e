/*
 * Music track asset: one clip plus a volume adjustment and a bypass flag, created from the
 * editor's asset menu under the file name Song.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Song")]
public class Song : ScriptableObject
{
    public AudioClip clip;
    public float volumeAdjustment;
    public bool bypass;
}
