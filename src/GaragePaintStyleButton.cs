/*
 * One swatch in the paint grid. Set stores its index within colors or stickers, its style kind,
 * its grid order and the owning list, then tints the button. A click marks the swatch as selected
 * and reports it to the list.
 */
using UnityEngine;

public class GaragePaintStyleButton : MonoBehaviour
{
    [SerializeField]
    GameObject stroke;

    public int id;
    public VehiclePaintStyle paintStyle;
    
    UIButton button;

    int order;

    GaragePaintList paintList;
    UISprite sprite;

    public void Set(int _id, VehiclePaintStyle _paintStyle, int _order, GaragePaintList _paintList)
    {
        paintList = _paintList;
        id = _id;
        order = _order;
        button = GetComponent<UIButton>();

        paintStyle = _paintStyle;

        sprite = GetComponent<UISprite>();

        SetButtonColor();
    }

    void SetButtonColor()
    {
        // A color swatch takes the color's buttonColor in every button state, so hovering or
        // disabling it does not change its look. An id beyond the colors array leaves it white.
        Color color = Color.white;
        if (paintStyle == VehiclePaintStyle.Color)
        {
            if (id < GarageBase.Instance.currentVehicle.colors.Length)
            {
                color = GarageBase.Instance.currentVehicle.colors[id].buttonColor;
            }

            sprite.color = color;
            button.defaultColor = button.hover = button.pressed = color;
            button.disabledColor = color;
        }
        else if (paintStyle == VehiclePaintStyle.Sticker)
        {
            button.defaultColor = button.hover = button.pressed = Color.white;
            button.disabledColor = Color.white;
        }

    }

    void OnClick()
    {
        TopMsgUI.Instance.Hide();
        // The stroke is shown and the button disabled here as well; SelectPaint also does this
        // through Activate(false) for this order.
        stroke.SetActive(true);
        paintList.SelectPaint(paintStyle, id, order);
        button.isEnabled = false;
    }

    /// <summary>
    /// True makes the swatch selectable, with the stroke hidden; false marks it as the selected
    /// one.
    /// </summary>
    public void Activate(bool _status)
    {        
        stroke.SetActive(!_status);
        button.isEnabled = _status;        
    }
}
