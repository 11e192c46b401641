/*
 * Tells the main menu which menu button the dragged garbage currently overlaps, setting the
 * matching flag when it enters a trigger and clearing it when it leaves.
 */
using UnityEngine;

public class DraggableGarbage : MonoBehaviour
{
    public MainMenu menu;

    private void setDragCollide(Collider2D other, bool dragCollide)
    {
        // Colliders with any other tag leave every flag unchanged.
        if (other.gameObject.tag == "giftButton")
        {
           menu.giftDragCollide = dragCollide;
        }
        else if (other.gameObject.tag == "playButton")
        {
            menu.playDragCollide = dragCollide;
        }
        else if (other.gameObject.tag == "outfitButton")
        {
            menu.outfitDragCollide = dragCollide;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        setDragCollide(other, true);
    }


    void OnTriggerExit2D(Collider2D other)
    {
        setDragCollide(other, false);
    }

}
