using UnityEngine;

public class JoyStickScript : MonoBehaviour
{
    /// <summary>
    /// The object of the Joystick itself
    /// </summary>
    public GameObject JoyStick;

    /// <summary>
    /// The small inside stick of the Joystick
    /// </summary>
    public GameObject Stick;

    /// <summary>
    /// Half the joystick width, i.e. its radius in pixels, and the farthest the stick may move from
    /// the centre.
    /// </summary>
    float fJoyStickSize;
    bool bJoyStickShown;
    /// <summary>
    /// -1 means no finger is tracked.
    /// </summary>
    int iTouchID; // Variable used to detect which finger is being used

    // Start is called before the first frame update
    void Start()
    {
        fJoyStickSize = JoyStick.GetComponent<RectTransform>().rect.width / 2;

        Debug.Log("JoyStick Size: " + fJoyStickSize);

        iTouchID = -1;
        bJoyStickShown = false;
        JoyStick.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameScript.GameStarted)
        {
            // FINGER UP
            if (Input.touchCount == 0 && iTouchID != -1 || Input.touchCount > 0 && iTouchID != Input.GetTouch(0).fingerId)
            {
                Debug.Log("FINGER UP");
                JoyStick.SetActive(false);
                bJoyStickShown = false;
                iTouchID = -1;
                Stick.transform.localPosition = Vector3.zero;
            }

            // Joystick Position
            if (bJoyStickShown)
            {
                // The stick is drawn at the touch offset, clamped to the joystick radius. For
                // example, a radius of 100 and a drag of 150 put the stick 100 from the centre.
                Vector3 Direction = (Vector3)Input.GetTouch(0).position - JoyStick.transform.position;

                if (Direction.magnitude > fJoyStickSize)
                {
                    Stick.transform.localPosition = Direction.normalized * fJoyStickSize;
                }
                else
                {
                    Stick.transform.localPosition = Direction;
                }
            }

            // FINGER DOWN
            if (Input.touchCount > 0 && iTouchID == -1)
            {
                Debug.Log("FINGER DOWN");
                JoyStick.transform.position = Input.GetTouch(0).position;
                iTouchID = Input.GetTouch(0).fingerId;
                JoyStick.SetActive(true);
                bJoyStickShown = true;
            }
        }
        else
        {
            JoyStick.SetActive(false);
            bJoyStickShown = false;
            Stick.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// True while a finger is tracked and a touch is still down; callers must check this before the
    /// getters below, because they read touch 0.
    /// </summary>
    public bool IsMoving()
    {
        return bJoyStickShown && Input.touchCount > 0;
    }

    /// <summary>
    /// Getter to get the Direction of the JoyStick
    /// </summary>
    /// <returns>The direction in which the Stick is in</returns>
    public Vector3 JoyStickDirection()
    {
        return ((Vector3)Input.GetTouch(0).position - JoyStick.transform.position).normalized;
    }

    /// <summary>
    /// Getter to get ThreshHold which is the distance from the center of Stick from the center of JoyStick
    /// which is used to calculate speed
    /// </summary>
    /// <returns>A value from 0-1 for the distance between the center of the Stick and center of JoyStick</returns>
    public float JoyStickThreshHold()
    {
        // Gives 0 at the centre and 1 at the rim or beyond. For example, a touch 50 px out on a
        // 100 px radius gives 0.5.
        float value = ((Vector3)Input.GetTouch(0).position - JoyStick.transform.position).magnitude / fJoyStickSize;

        if (value > 1.0f)
            return 1.0f;
        else
            return value;
    }
}
