/*
 * Plays hand-gesture tutorial animations on the assigned Animator and, for the tap step, also sets
 * the localized tutorial text.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandTutoScript : MonoBehaviour
{
    public Animator animator;
   
    public Sprite handSwipe;
    public Sprite handSwipeLeft;
    public Sprite handSwipeRight;
    public Sprite handSwipeDown;
    public Sprite handTap;
    public Text tutoText;

	// Use this for initialization
	void Start ()
    {
        // Unscaled time lets the hand keep animating even when Time.timeScale is 0.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void SwipeAnimationLeft()
    {
        // Resets the vertical scale to 1 while keeping x and z, so any earlier vertical scaling of
        // the hand is undone before the clip plays.
        this.transform.localScale = new Vector3(this.transform.localScale.x, 1, this.transform.localScale.z);
         animator.Play("HandAnimationLeft");
    }


    public void AnimationSpeed(float speed)
    {
        animator.speed = speed;
    }

    public void SwipeAnimationRight()
    {
        this.transform.localScale = new Vector3(this.transform.localScale.x, 1, this.transform.localScale.z);
        animator.Play("HandAnimationRight");
    }



    public void SwipeAnimationDown()
    {
        this.transform.localScale = new Vector3(this.transform.localScale.x, 1, this.transform.localScale.z);
        // This plays the HandAnimationTap state and replaces the tutorial text with the localized
        // tuto_tap string.
        animator.Play("HandAnimationTap");
        tutoText.text = LocalizationManager.instance.GetLocalizedValue("tuto_tap");
    }

    public void AnimationTap()
    {
        animator.Play("HandAnimationSwipeRight");
    }
}
