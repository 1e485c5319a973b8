/*
 * Builds the paint panel for the shown car: one button per color, then one per sticker, in a
 * single grid. The order index runs across both groups, so a sticker's order is its index plus the
 * number of colors. The player's current paint is preselected. SelectPaint previews a style on the
 * car and sets the paint button to a painted, paint or priced state. Paint applies or buys the
 * selection, rebuilds the list and closes the panel. RefreshPaintObjects captures currentVehicle,
 * userVehicle and the button list, and the later calls rely on them.
 */
using UnityEngine;
using System.Collections.Generic;

public class GaragePaintList : MonoBehaviour
{	
	public static GaragePaintList Instance;

    [SerializeField]
    UIGrid colorGrid;

    [SerializeField]
    private UILabel paintButtonText;

    [SerializeField]
    private Vector3 paintButtonTextOrgPosition;

    [SerializeField]
    private Vector3 paintButtonTextCenteredPosition;

    [SerializeField]
    GameObject priceObj;

    [SerializeField]
    UIButton paintButton;

    [SerializeField]
    UILabel priceLabel;

    [SerializeField]
    GameObject cashIcon;

    [SerializeField]
    GameObject coinIcon;

    [SerializeField]
    GameObject colorPrefab;

    [SerializeField]
    GameObject stylePrefab;

    VehicleColor[] colors;
    VehicleStyle[] stickers;
    Transform paintButtonTextTransform;

    /// <summary>
    /// The selection that Paint acts on; only SelectPaint sets it, together with currentStyleId.
    /// </summary>
    VehiclePaintStyle currentStyle;

    UserVehicle userVehicle;

    int currentStyleId;
    Vehicle currentVehicle;

    [SerializeField]
    List<GaragePaintStyleButton> garagePaintStyleButtons = new List<GaragePaintStyleButton>();

    void OnEnable()
    {
        RefreshPaintObjects();//araca ait boya referanslarini degisken olarak alıyor
        colorGrid.repositionNow = true;
    }

    void OnDisable()
    {

    }

    void Awake()
    {
        Instance = this;
        paintButtonTextTransform = paintButtonText.transform;
    }
	
    //acilen av edilen boya veya sticker nesnelerini olusturur
    void RefreshPaintObjects()
    {
        TweenAlpha.Begin(gameObject, 0.15f, 1, 0);

        // The old buttons are removed, so each refresh starts from an empty grid.
        Custom.ClearNodes(colorGrid.transform);
        currentVehicle = GarageBase.Instance.currentVehicle;

        // Null for a car the player doesn't own. Nothing is then preselected, and the defaults
        // below select the first color (Color, id 0, order 0).
        userVehicle = GameManager.Instance.GetUserVehicleById(currentVehicle.vehicleId);

        colors = currentVehicle.colors;
        stickers = currentVehicle.stickers;

        VehiclePaintStyle paintStyle = VehiclePaintStyle.Color;

        garagePaintStyleButtons = new List<GaragePaintStyleButton>();

        // With 3 colors and 2 stickers, the color buttons get orders 0 to 2 and the stickers 3 to
        // 4. A saved sticker 1 gives selectedId 1 and selectedOrder 4.
        int order = 0;
        int selectedId = 0;
        int selectedOrder = 0;

        for (int i = 0; i < colors.Length; i++)
        {
            if (userVehicle != null)
            {
                if (userVehicle.currentPaintStyle == VehiclePaintStyle.Color && userVehicle.currentStyleId == i)//araba secilmis ve renkleri arasinda aktif boya varsa
                {
                    selectedOrder = order;
                    selectedId = i;
                    paintStyle = VehiclePaintStyle.Color;
                }
            }

            GameObject obj = Custom.CreateObject(colorPrefab, colorGrid.transform);

            GaragePaintStyleButton paintStyleButton = obj.GetComponent<GaragePaintStyleButton>();
            paintStyleButton.Set(i, VehiclePaintStyle.Color, order, this);//setliyor

            garagePaintStyleButtons.Add(paintStyleButton);

            order++;
        }

        for (int i = 0; i < stickers.Length; i++)
        {            
            if (userVehicle != null)
            {
                if (userVehicle.currentPaintStyle == VehiclePaintStyle.Sticker && userVehicle.currentStyleId == i)//araba secilmis ve renkleri arasinda aktif boya varsa
                {
                    //color'lari da hesaba kat.
                    selectedOrder = order;
                    selectedId = i;
                    paintStyle = VehiclePaintStyle.Sticker;
                }
            }

            GameObject obj = Custom.CreateObject(stylePrefab, colorGrid.transform);

            UISprite sprite = obj.GetComponent<UISprite>();
            sprite.atlas = stickers[i].btnAtlas;
            sprite.spriteName = stickers[i].btnSprite;

            GaragePaintStyleButton paintStyleButton = obj.GetComponent<GaragePaintStyleButton>();
            paintStyleButton.Set(i, VehiclePaintStyle.Sticker, order, this);//setliyor            

            order++;

            garagePaintStyleButtons.Add(paintStyleButton);
        }

        colorGrid.repositionNow = true;

        // Selecting the saved style here also re-applies it on the car through SelectPaint.
        SelectPaint(paintStyle, selectedId, selectedOrder);
    }

    public void SelectPaint(VehiclePaintStyle _styleType, int ind, int _order)
    {        
        currentStyle = _styleType;
        currentStyleId = ind;

        // Every button is made selectable, then the chosen one is disabled with its stroke shown,
        // so a single button appears selected.
        for (int i = 0; i < garagePaintStyleButtons.Count; i++)
        {
            garagePaintStyleButtons[i].Activate(true);
        }

        garagePaintStyleButtons[_order].Activate(false);
       
        int price = 0;
        bool paintActive = false;

        PriceType priceType = PriceType.Money;

        if (_styleType == VehiclePaintStyle.Color)
        {
            priceType = currentVehicle.colors[ind].priceType;
            price = currentVehicle.colors[ind].price;
            // True only when this exact style is the one currently applied on the owned car.
            paintActive = (userVehicle != null && userVehicle.currentPaintStyle == _styleType && userVehicle.currentStyleId == ind);
        }
        else if (_styleType == VehiclePaintStyle.Sticker)
        {
            priceType = currentVehicle.stickers[ind].priceType;
            price = currentVehicle.stickers[ind].price;
            paintActive = (userVehicle != null && userVehicle.currentPaintStyle == _styleType && userVehicle.currentStyleId == ind);
        }

        // There are three states. The applied style gets a disabled PAINTED button. An owned but
        // unapplied style gets PAINT with no price. An unowned style shows its price with a cash
        // or coin icon, and its text moves back to the original position.
        if (paintActive)
        {
            paintButton.isEnabled = false;
            paintButtonText.text = Custom.GetLocalizeStr("PAINTED");
            paintButtonTextTransform.localPosition = paintButtonTextCenteredPosition;
            priceObj.SetActive(false);
        }
        else if (GameManager.Instance.HasVehicleStyle(_styleType, currentVehicle.vehicleId, ind))
        {
            priceObj.SetActive(false);
            paintButton.isEnabled = true;
            paintButtonText.text = Custom.GetLocalizeStr("PAINT");
            paintButtonTextTransform.localPosition = paintButtonTextCenteredPosition;
        }
        else
        {            
            priceObj.SetActive(true);
            cashIcon.SetActive(priceType == PriceType.Money);
            coinIcon.SetActive(priceType == PriceType.Gold);
            paintButton.isEnabled = true;
            priceLabel.text = Custom.ToCurrency(price);
            paintButtonText.text = Custom.GetLocalizeStr("PAINT");
            paintButtonTextTransform.localPosition = paintButtonTextOrgPosition;
        }

        // The car is previewed in the chosen style whether or not it is owned; cancelling restores
        // it through DefaultVehicleStyle.
        GarageBase.Instance.SetVehiclePaintStyle(_styleType, ind);
    }

    public void Paint()
    {        
        int price = 0;

        PriceType pType = PriceType.Money;

        // The price and currency come from the current selection. A style type other than Color or
        // Sticker keeps 0 and Money.
        if (currentStyle == VehiclePaintStyle.Color)
        {
            price = currentVehicle.colors[currentStyleId].price;
            pType = currentVehicle.colors[currentStyleId].priceType;
        }
        else if (currentStyle == VehiclePaintStyle.Sticker)
        {
            price = currentVehicle.stickers[currentStyleId].price;
            pType = currentVehicle.stickers[currentStyleId].priceType;
        }

        // An owned style is applied without charge. Otherwise a purchase is tried, and a false
        // result is shown as insufficient funds.
        if (GameManager.Instance.HasVehicleStyle(currentStyle, currentVehicle.vehicleId, currentStyleId))
        {
            GameManager.Instance.SetVehiclePaintStyle(currentVehicle.vehicleId, currentStyle, currentStyleId);
            RefreshPaintObjects();

            AudioController.Instance.Paint();
        }
        else if (GameManager.Instance.BuyVehiclePaintStyle(currentStyle, currentStyleId, price, pType, currentVehicle.vehicleId))
        {
            RefreshPaintObjects();
            AudioController.Instance.Paint();
        }
        else
        {
            TopMsgUI.Instance.Message(TopMsgType.Error, "error_title", "insufficient_funds", string.Empty, true);
        }

        colorGrid.repositionNow = true;
        // The panel closes after every outcome, including a failed purchase.
        GarageUIManager.Instance.Paint(false);//boya ekrandan cik

        // The Firebase report is sent for every outcome. Any exception it throws is ignored, so
        // the paint flow still finishes.
        try
        {
            FirebaseManager.Instance.VehiclePainted(currentVehicle.vehicleId, currentStyle, price);
        }
        catch
        {

        }
    }
}
