// Stand-in for the Standard Assets' first-person MouseLook: it turns the character by the
// "Mouse X" axis and the camera by the "Mouse Y" axis, the camera's pitch kept within ±90°.
using System;
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [Serializable]
    public class MouseLook
    {
        public float XSensitivity = 2f;
        public float YSensitivity = 2f;

        Quaternion characterRotation;
        Quaternion cameraRotation;
        float pitch;

        public void Init(Transform character, Transform camera)
        {
            characterRotation = character.localRotation;
            cameraRotation = camera.localRotation;
            pitch = 0;
        }

        public void LookRotation(Transform character, Transform camera)
        {
            characterRotation = characterRotation * Quaternion.Euler(0, Input.GetAxis("Mouse X") * XSensitivity, 0);
            pitch = Mathf.Clamp(pitch - Input.GetAxis("Mouse Y") * YSensitivity, -90, 90);
            character.localRotation = characterRotation;
            camera.localRotation = cameraRotation * Quaternion.Euler(pitch, 0, 0);
        }
    }
}
