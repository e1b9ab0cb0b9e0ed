// Stand-in for Unity Standard Assets (UnityStandardAssets.Characters.FirstPerson.FirstPersonController), the modified copy
// that exposes `vertical` and `m_IsWalking`: walks/runs along the body's forward/right through its CharacterController
// (colliders that are not triggers and have no Rigidbody block it), "Mouse X" turns, "Mouse Y" pitches the camera.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        public float vertical;
        public bool m_IsWalking;
        public float m_WalkSpeed = 5f;
        public float m_RunSpeed = 10f;
        public float m_MouseSensitivity = 2f;

        private Transform m_Camera;
        private float m_Pitch;

        private void Start()
        {
            m_Camera = FindChild(transform, "FirstPersonCharacter");
        }

        private static Transform FindChild(Transform t, string childName)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (c.name == childName) return c;
                Transform d = FindChild(c, childName);
                if (d != null) return d;
            }
            return null;
        }

        private void Update()
        {
            float horizontal = Input.GetAxis("Horizontal");
            vertical = Input.GetAxis("Vertical");
            m_IsWalking = !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift);

            transform.Rotate(new Vector3(0, Input.GetAxis("Mouse X") * m_MouseSensitivity, 0));
            if (m_Camera != null && Input.GetAxis("Mouse Y") != 0)
            {
                m_Pitch = Mathf.Clamp(m_Pitch - Input.GetAxis("Mouse Y") * m_MouseSensitivity, -90f, 90f);
                m_Camera.localRotation = Quaternion.Euler(m_Pitch, 0, 0);
            }

            Vector3 move = transform.forward * vertical + transform.right * horizontal;
            move.y = 0;
            if (move.sqrMagnitude > 1) move = move.normalized;
            float speed = m_IsWalking ? m_WalkSpeed : m_RunSpeed;
            GetComponent<CharacterController>().Move(move * speed * Time.deltaTime);
        }
    }
}
