/*
 * Settlement summary row showing the battle result text, gained experience and coins, where -1 for
 * either value shows "---" instead of a "+" amount.
 */
using UnityEngine;

public class UIWarSettlementItem1 : MonoBehaviour
{
    public UILabel battleEnd;
    public UILabel exp;
    public UILabel rmb;

    void Start()
    {

    }

    void Update()
    {

    }

    public void initData(string battle, int valueExp, int ValueRmb)
    {
        if (valueExp == -1)
        {
            exp.text = "---";
        }
        else
        {
            exp.text = "+" + valueExp;
        }

        if (ValueRmb == -1)
        {
            rmb.text = "---";
        }
        else
        {
            rmb.text = "+" + ValueRmb;
        }

        battleEnd.text = battle;
    }

}
