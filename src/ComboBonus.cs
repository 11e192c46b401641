/*
 * Moves the item upward at 20 units per second until HideComboBonus destroys it.
 */
using UnityEngine;

public class ComboBonus : MonoBehaviour
{
    int speed = 20;

    void Start()
    {
    }

    void Update()
    {
        moveItemUpwards ();

    }

    void moveItemUpwards()
    {
        // Scaling by Time.deltaTime keeps the speed frame-rate independent: 20 units per second.
        transform.Translate(0f, speed * Time.deltaTime, 0f);
    }

    public void HideComboBonus()
    {
        Destroy(this.gameObject);

    }
}
