/*
 * The profile screen ("ProfileScreen") that shows a costume. When Purchaser saves the purchase of
 * the costume it shows, its buy button is hidden.
 */
using UnityEngine;

public class CreateProfile : MonoBehaviour
{
    public GameObject buyButton;

    public void SelectedCostumeBought()
    {
        if (buyButton)
            buyButton.SetActive(false);
    }
}
