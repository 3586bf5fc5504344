/*
 * Relays button presses on the season-completed popup to whoever subscribes to its events. It also
 * raises ReceiveDoubleChest once when the inventory gains a crate doubler while the popup exists.
 * Each On...Pressed handler forwards its sender unchanged, except OnChestPressed, which passes the
 * GameObject that carries the ChestButtonComponent. Every event is invoked directly, so a handler
 * must be attached before the matching button is pressed or the doubler is gained.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Attachments;

/// <summary>
/// SeasonCompletedPopup is an NGUI component that controls the SeasonCompletedPopup.prefab. It's behavior is quite static. 
/// Only one instance should be required. It holds references of the buttons and the chests, and dispatches
/// communication events to the supplied handlers when they are pressed.
/// </summary>
public class SeasonCompletedPopup : MonoBehaviour
{
    public GameObject BtnOk;
    public UILabel LblChestsToOpen;
    public GameObject DoubleDownGroup;
    public UILabel LblDoubleDownPrice;
    public UILabel Lbl_ChestToOpen;

    public List<ChestButtonComponent> Chests = new List<ChestButtonComponent>();

    /// <summary>
    /// Last seen doubler state. Awake seeds it from the inventory, so a doubler already owned when
    /// the popup was created never raises ReceiveDoubleChest.
    /// </summary>
    private bool _wasDoubleChest = false;

    /// <summary>
    /// Event for packaging back parameters from the chest component, such as context link data.
    /// </summary>
    public event EventHandler ChestPressed;

    /// <summary>
    /// Event for packaging back parameters from the ok component, such as context link data.
    /// </summary>
    public event EventHandler OkPressed;

    /// <summary>
    /// Event for packaging back parameters from the double component, such as context link data.
    /// </summary>
    public event EventHandler DoublePressed;

    /// <summary>
    /// Event for packaging back parameters from the buyMoney component, such as context link data.
    /// </summary>
    public event EventHandler BuyMoney;

    /// <summary>
    /// Event for packaging back parameters from the buyBallsy component, such as context link data.
    /// </summary>
    public event EventHandler BuyBallsy;

    public event EventHandler ReceiveDoubleChest;


    void Awake()
    {
        _wasDoubleChest = InventoryManager.Instance.GetHasCrateDoubler();
    }

    void Update()
    {
        // Fires only on a false-to-true change, and nothing here sets the flag back to false, so
        // the event is raised at most once per popup instance.
        if (_wasDoubleChest == false && InventoryManager.Instance.GetHasCrateDoubler() == true)
        {
            ReceiveDoubleChest(null, EventArgs.Empty);
            _wasDoubleChest = true;
        }
    }

    public void OnChestPressed(object sender)
    {
        // Walks from the pressed object up through its parents, so pressing a child of a chest,
        // such as its sprite or label, still finds the chest. If no ancestor has a
        // ChestButtonComponent, the loop ends at the root and no event is raised.
        for (GameObject currentGameObject = sender as GameObject; currentGameObject != null; currentGameObject = currentGameObject.transform.parent != null ? currentGameObject.transform.parent.gameObject : null)
        {
            ChestButtonComponent comp = currentGameObject.GetComponent<ChestButtonComponent>();
            if (comp != null)
            {
                // The sender passed on is the chest's own object, not the child that was pressed.
                ChestPressed(currentGameObject, EventArgs.Empty);
                break;
            }
        }
    }

    public void OnOkPressed(object sender)
    {
        OkPressed(sender, EventArgs.Empty);
    }

    public void OnDoublePressed(object sender)
    {
        DoublePressed(sender, EventArgs.Empty);
    }

    public void OnBuyMoneyPressed(object sender)
    {
        BuyMoney(sender, EventArgs.Empty);
    }

    public void OnBuyBallsyPressed(object sender)
    {
        BuyBallsy(sender, EventArgs.Empty);
    }
}
