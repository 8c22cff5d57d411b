/*
 * Serializable holder that pairs a character object with the car transform it enters.
 */
using UnityEngine;

[System.Serializable]
public class MessageEnterToCar
{
    public GameObject character;
    public Transform carTransform;
    
    public MessageEnterToCar(GameObject character, Transform carTransform)
    {
        this.character = character;
        this.carTransform = carTransform;
    }
}
