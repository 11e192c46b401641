/*
 * Ends an explosion effect. It stops the animator and hides itself. If a TrashCan is linked, it
 * shows that can's combo animation and plays a fire colour chosen by trashCanType.
 */
using UnityEngine;

public class ExplosionFX : MonoBehaviour
{
    public TrashCan trashCan;
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }

    public void explosionAnimationFinished() {
        Animator animator = GetComponent<Animator>();
        animator.speed = 0;
        this.gameObject.SetActive(false);
        // Without a linked can, the effect only hides.
        if(!trashCan) {
            return;
        }
        trashCan.comboAnimation.SetActive(true);
        // Types 1, 2 and 3 map to green, red and yellow fire; any other value gets blue.
        if(trashCan.trashCanType == 1){
            trashCan.comboAnimation.GetComponent<Animator>().Play("ComboFireGreen");
        }
        else if(trashCan.trashCanType == 2) {
            trashCan.comboAnimation.GetComponent<Animator>().Play("ComboFireRed");
        }
        else if(trashCan.trashCanType == 3) {
            trashCan.comboAnimation.GetComponent<Animator>().Play("ComboFireYellow");
        }
        else {
            trashCan.comboAnimation.GetComponent<Animator>().Play("ComboFireBlue");
        }
    }
}
