/*
 * One player's row on the battle settlement screen, with an animated experience bar. initData
 * fills the labels and starts filling the bar from the pre-battle position toward the new one.
 * Update advances the bar each frame until the timed run ends, then Aniblast runs. When AniS, the
 * bar length still to fill, is above zero, Aniblast plays a sprite effect and floating level text
 * and raises the shown level, and Aniing later starts the next run from zero. These steps share
 * fields, so initData must set them before playback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWarSettlementItem0 : MonoBehaviour
{
    public UILabel exp;
    public UILabel grade;
    public UILabel name;
    public UILabel rmb;
    public UILabel ship;

    public UISlider progress;
    public UISprite sprite;

    /// <summary>
    /// Seconds left in the current bar run.
    /// </summary>
    float timeTotal;
    public float AniTimeTotal = 1;	//动画总体时间
    public bool isAniRun;
    int curlevel;

    float AniS;

    void Start()
    {

    }

    void Update()
    {
        if (isAniRun)
        {
            if (timeTotal <= 0)
            {
                AniEnd();

            }
            else
            {
                float dt = CTimer.getDeltaTime();
                timeTotal -= dt;
                // The bar moves one full length per AniTimeTotal seconds. With AniTimeTotal 1, a
                // run of 0.4 lasts about 0.4 s and adds about 0.4, though the last frame can
                // overshoot.
                float finish = 1.0f / AniTimeTotal;
                progress.sliderValue += dt * finish;
            }
        }
    }

    //开始动画begP开始位置，endP结束位置
    void AniBegin(float begP, float endP)
    {
        // A backward range jumps straight to the end without running, so AniEnd is not reached.
        if (begP > endP)
        {
            progress.sliderValue = endP;
            return;
        }
        progress.sliderValue = begP;
        // The duration is proportional to the distance: 0.3 to 0.8 with AniTimeTotal 2 takes 1
        // second.
        timeTotal = (endP - begP) * AniTimeTotal;
        isAniRun = true;
    }

    void AniEnd()
    {
        isAniRun = false;
        timeTotal = 0.0f;
        Aniblast();
    }

    //begP起始位置,endP动画总时长
    void Ani(float begP, float endP)
    {
        // endP is treated as a total length. With begP 0.6 and endP 1.5, the bar fills 0.6 to 1
        // and AniS becomes 1.5 - 0.4 = 1.1. Aniing then runs 0 to 1 with 0.1 left, then 0 to 0.1.
        AniS = endP;
        Debug.Log("AniS====" + AniS);
        if (AniS > 1)
        {
            AniS -= 1 - begP;

            AniBegin(begP, 1);
        }
        else if (AniS <= 0) //动画已经播放完毕
        {
            AniOver();
        }
        else
        {
            AniBegin(begP, endP);
            // Clearing AniS makes this run's end take the path without the effect.
            AniS = 0;
        }
    }

    //数字动画开始播放
    void Aniing()
    {
        Debug.Log("AniS====" + AniS);
        if (AniS > 1)
        {
            AniS -= 1;

            AniBegin(0, 1);
        }
        else if (AniS <= 0) //动画已经播放完毕
        {
            AniOver();
        }
        else
        {
            AniBegin(0, AniS);
            AniS = 0;
        }
    }

    //数字动画播放完毕
    void AniOver()
    {
        AniS = 0;
    }

    void Aniblast()
    {
        // With nothing left to fill, the chain moves on to Aniing, which ends it through AniOver.
        if (AniS <= 0)
        {
            AniblastOver();
            return;
        }
        GameObject go = (GameObject)Resources.Load("UI/AniSprite");
        GameObject aniGO = (GameObject)(GameObject.Instantiate(go));
        aniGO.SetActiveRecursively(true);

        AniController ani = aniGO.GetComponent<AniController>();

        aniGO.transform.parent = transform;
        aniGO.transform.localScale = progress.transform.localScale;
        aniGO.transform.localPosition = progress.transform.localPosition;

        List<string> list = new List<string>();
        list.Add("expAni1");
        list.Add("expAni2");
        list.Add("expAni3");
        list.Add("expAni4");
        ani.AniBegin(gameObject, list, 0.2f);

        GameObject aniTextgo = (GameObject)(GameObject.Instantiate((GameObject)Resources.Load("UI/AniText")));
        aniTextgo.SetActiveRecursively(true);
        AniTextController aniText = aniTextgo.GetComponent<AniTextController>();
        aniTextgo.transform.parent = transform;
        aniTextgo.transform.localScale = new Vector3(1, 1, 1);
        aniTextgo.transform.localPosition = grade.transform.localPosition;
        aniText.AniBegin(gameObject, curlevel, 1f, 0.047f);

        // The level label is hidden while the floating text plays, and AniTextCallBack shows it
        // again.
        grade.gameObject.SetActiveRecursively(false);

        // The floating text gets the old level, and the label is set to the new one.
        curlevel++;

        grade.text = curlevel.ToString();

    }

    /// <summary>
    /// Continues the chain after the effect by starting the next bar run.
    /// </summary>
    public void AniCallBack()
    {
        Debug.Log("AniCallBack");
        AniblastOver();
    }

    public void AniTextCallBack()
    {
        grade.gameObject.SetActiveRecursively(true);
    }

    void AniblastOver()
    {
        Aniing();
    }


    //填充资料
    public void initData(sProt5118PlayItem item)
    {
        exp.text = "+" + item._exp;
        grade.text = item._level.ToString();
        name.text = item._nickName;
        rmb.text = "+" + item._coin;
        sProt5109List shipinfo = Game.getGame().getShipInfo(item._armId);
        ship.text = shipinfo._shipName;

        Debug.Log("UIWarSettlementItem=" + Game.getGame().calcSliderValue(item._beforeExp) + "expend=" + Game.getGame().calcSliderValue(item._beforeExp, item._beforeExp + item._exp));
        // The bar runs from the position computed for the pre-battle experience toward the
        // position for that experience plus the amount gained.
        AniBegin(Game.getGame().calcSliderValue(item._beforeExp), Game.getGame().calcSliderValue(item._beforeExp, item._beforeExp + item._exp));
        curlevel = item._level;
    }

}
