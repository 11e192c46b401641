/*
 * One recycling can. The cans turn like a carousel over four places, left to right: the far left
 * (behind), the left front, the right front and the far right (behind). Garbage of the can's colour
 * that falls in scores, and a swipe-down chain scores a combo; garbage of another colour ends the
 * game. In the tutorial each item that lands moves the tutorial to its next step.
 */
using UnityEngine;

public class TrashCan : MonoBehaviour
{
    public float columnNumber;
    // 1 green, 2 red, 3 yellow, 4 blue: the can takes the garbage tagged "GarbageType" + trashCanType.
    public int trashCanType;
    // Child with an Animator: the combo fire that ExplosionFX lights.
    public GameObject comboAnimation;
    // Child with a SpriteRenderer: the front lip of the open can, inactive while the can is behind.
    public GameObject frontDumpster;
    public TrashCan trailingDumpster, headerDumpster;

    // Coins a coin item gives when it lands in its can.
    private const int coinBonus = 5;

    // The carousel's places, left to right.
    private float[] positions = { ConstVars.klvl2Position3, ConstVars.klvl2Position1, ConstVars.klvl2Position2, ConstVars.klvl2Position4 };

    public void setTrashCanSpriteOpen()
    {
        frontDumpster.SetActive(true);
    }

    // direction 1 turns the cans one place right (the rightmost goes to the far left), 0 one place left.
    public void moveTrashCan(int direction)
    {
        int index = System.Array.IndexOf(positions, columnNumber);

        if (direction == 1)
            index = (index + 1) % positions.Length;
        else
            index = (index + positions.Length - 1) % positions.Length;

        columnNumber = positions[index];
        transform.position = new Vector3(columnNumber, ConstVars.yPos, transform.position.z);

        if (columnNumber == ConstVars.klvl2Position1 || columnNumber == ConstVars.klvl2Position2)
        {
            GetComponent<SpriteRenderer>().color = Color.white;
            GetComponent<Renderer>().sortingLayerName = "Default";
            setTrashCanSpriteOpen();
        }
        else
        {
            GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
            GetComponent<Renderer>().sortingLayerName = "Behind";
            frontDumpster.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        GarbageItem garbage = other.GetComponent<GarbageItem>();

        if (garbage == null || garbage.isShadow || garbage.isRain || GameManagerSingleton.instance.gameOver)
            return;

        ScreenSetup mainScreen = GameObject.Find("Background").GetComponent<ScreenSetup>();

        if (garbage.tag != "GarbageType" + trashCanType)
        {
            mainScreen.TriggerGameOver();
            return;
        }

        // The item leaves the lists now (GarbageItem removes itself on this same trigger), so the
        // tutorial steps below find the next item at the head of the lists.
        GameManagerSingleton.instance.garbageItemsHolder.Remove(garbage);
        GameManagerSingleton.instance.swipeGarbageItems.Remove(garbage);

        HudController hud = mainScreen.HUD.GetComponent<HudController>();
        int points = 1;

        // The first item of a swipe-down chain: GarbageItem counted the chain in scoreMultiplier
        // and totalCombo, so a chain of two scores 4 here and 1 for its second item.
        if (GameManagerSingleton.instance.scoreMultiplier > 1)
        {
            int totalCombo = GameManagerSingleton.instance.totalCombo;
            points = GameManagerSingleton.instance.scoreMultiplier + totalCombo;
            GameManagerSingleton.instance.comboStreak++;

            if (totalCombo == 3)
                GameManagerSingleton.instance.totalThreeCombo++;
            else if (totalCombo >= 4)
                GameManagerSingleton.instance.totalFourCombo++;

            AchievementSingletonManager.instance.checkComboBasedAchievements();

            hud.ShowComboText();
            hud.ShowComboBonus(transform.position, points);
            playExplosion();

            GameManagerSingleton.instance.scoreMultiplier = 1;
        }

        GameManagerSingleton.instance.score += points;
        mainScreen.scoreText.text = GameManagerSingleton.instance.score.ToString();

        if (garbage.secondTag == "coin")
        {
            hud.ShowCoinBonus(transform.position, coinBonus, 0.5f);
            hud.ShowCoinNumber(coinBonus);
        }

        if (GameManagerSingleton.instance.isTuto)
            nextTutorialStep(garbage, mainScreen);
        else
        {
            GameManagerSingleton.instance.gameSpeed += ConstVars.kSpeedIncrement;
            GameManagerSingleton.instance.garbageTime -= ConstVars.kGarbageTimeSpawnDecrement;
        }
    }

    // Its clip ends in ExplosionFX.explosionAnimationFinished, which lights comboAnimation.
    private void playExplosion()
    {
        ExplosionFX fx = GetComponentInChildren<ExplosionFX>(true);

        if (fx)
        {
            fx.gameObject.SetActive(true);
            Animator animator = fx.GetComponent<Animator>();
            animator.speed = 1;
            animator.Play("Explosion");
        }
    }

    private void nextTutorialStep(GarbageItem garbage, ScreenSetup mainScreen)
    {
        switch (GameManagerSingleton.instance.tutoState)
        {
            case 0: // the green item landed: now the red combo
                GameManagerSingleton.instance.tutoState = 1;
                mainScreen.setTrashCansShadowForTutorial(2);
                GameManagerSingleton.instance.CreateGarbageItemAtIndex(2, 1);
                break;

            case 1: // the red combo landed: now a yellow item, for the can turned to the left front
                if (garbage.isSecondRedTutoGarbage)
                {
                    GameManagerSingleton.instance.tutoState = 2;
                    GameManagerSingleton.instance.CreateGarbageItemAtIndex(3, 1);
                    mainScreen.setTrashCansShadowForTutorial(3);
                }
                break;

            case 2: // the yellow item landed: the tutorial ends with the "ready" countdown
                GameManagerSingleton.instance.tutoState = 3;
                mainScreen.setTrashCansShadowForTutorial(5);
                GameManagerSingleton.instance.isTuto = false;
                PlayerPrefs.SetInt(ConstVars.tutoKey, 0);

                if (GameManagerSingleton.instance.level == 4)
                    GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel4Speed;
                else
                    GameManagerSingleton.instance.gameSpeed = ConstVars.kLevel1Speed;
                break;
        }
    }
}
