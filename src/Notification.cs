/*
 * Holds a message with an optional sprite and a countdown; IsComplete reports true once
 * durationRemaining is zero or below.
 */
using UnityEngine;

public class Notification {
    public string text;

    public Sprite sprite;
    public float durationRemaining;

    public Notification(string text, Sprite sprite, float timeToDisplay) {
        this.text = text;
        this.sprite = sprite;
        this.durationRemaining = timeToDisplay;
    }

    public bool IsComplete() {
        return durationRemaining <= 0;
    }
}
