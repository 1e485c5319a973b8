/*
 * Lets a player rebind a control from a UI button: a click puts it into a waiting state and shows
 * "Waiting", then Update polls joystick 1 and stores the first button or axis that responds as
 * inputName, showing it on the child label. When the pointer leaves the button, any pending wait
 * is cancelled and the label reverts to the stored name. The clicked flag blocks a second click
 * until the pointer has left, and isWaiting is public so other code can see that a capture is in
 * progress. The captured name stays in a private field of this component.
 */
using UnityEngine;

public class GamepadButtonSetup : MonoBehaviour
{
    private ControlButtonType button;
    private UILabel m_label;

    /// <summary>
    /// Name shown when the pointer leaves before anything has been captured.
    /// </summary>
    private string inputName = "Buton 1";

    public bool isWaiting;
    private bool clicked;

    /// <summary>
    /// Lazily finds the first UILabel on this object or its children; every handler writes to its
    /// text, so the label must exist.
    /// </summary>
    private UILabel label
    {
        get
        {
            if (m_label == null)
            {
                m_label = GetComponentInChildren<UILabel>();
            }
            return m_label;
        }
    }

    void OnEnable()
    {

    }

    /// <summary>
    /// After a capture clicked stays true, so starting a new capture needs the pointer to leave and
    /// return first.
    /// </summary>
    void OnClick()
    {
        if (this.clicked)
        {
            return;
        }
        if (this.isWaiting)
        {
            return;
        }
        this.clicked = true;
        this.label.text = "Waiting";
        this.isWaiting = true;
    }

    /// <summary>
    /// Leaving always cancels a pending capture and shows the last stored name, e.g.
    /// "Joystick1Button3" is displayed as "1Button3".
    /// </summary>
    void OnHover(bool isHovered)
    {
        if (!isHovered)
        {
            this.clicked = false;
            this.label.text = ToInputName(this.inputName);
            this.isWaiting = false;
        }
    }

    /// <summary>
    /// Buttons 0 to 19 are tested in order, so if several go down in the same frame the lowest
    /// number wins; axes are tested only when no button was pressed this frame.
    /// </summary>
    void Update()
    {
        if (!isWaiting)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            this.inputName = KeyCode.Joystick1Button0.ToString();
            this.label.text = ToInputName(this.inputName);
            this.isWaiting = false;
        } else if (Input.GetKeyDown(KeyCode.Joystick1Button1))
        {
            this.inputName = KeyCode.Joystick1Button1.ToString();
            this.label.text = ToInputName(this.inputName);
            this.isWaiting = false;
        } else if (Input.GetKeyDown(KeyCode.Joystick1Button2))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button2.ToString();
            this.label.text = ToInputName(this.inputName);
        } else if (Input.GetKeyDown(KeyCode.Joystick1Button3))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button3.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button4))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button4.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button5))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button5.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button6))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button6.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button7))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button7.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button8))
        {
            Debug.Log("BUTON 8 basildi");
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button8.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button9))
        {
            Debug.Log("BUTON 9 basildi");
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button9.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button10))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button10.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button11))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button11.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button12))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button12.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button13))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button13.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button14))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button14.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button15))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button15.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button16))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button16.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button17))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button17.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button18))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button18.ToString();
            this.label.text = ToInputName(this.inputName);
        }
        else if (Input.GetKeyDown(KeyCode.Joystick1Button19))
        {
            this.isWaiting = false;
            this.inputName = KeyCode.Joystick1Button19.ToString();
            this.label.text = ToInputName(this.inputName);
        } else if (Mathf.Abs(Input.GetAxis(InputNames.throttleInput)) > 0.0f)
        {
            // Any nonzero throttle reading binds the vertical stick name, and throttle is checked
            // before steering, so moving both at once binds the Y axis; axis names are shown
            // without ToInputName.
            this.isWaiting = false;
            this.inputName = InputNames.leftStickY;
            this.label.text = this.inputName;
        } else if (Mathf.Abs(Input.GetAxis(InputNames.steerInput)) > 0.0f)
        {
            this.isWaiting = false;
            this.inputName = InputNames.leftStickX;
            this.label.text = this.inputName;
        }
    }

    /// <summary>
    /// Removes every occurrence of "Joystick" but keeps the joystick number, e.g.
    /// "Joystick1Button10" becomes "1Button10".
    /// </summary>
    private string ToInputName(string input)
    {
        input = input.Replace("Joystick", string.Empty);
        return input;
    }
}
