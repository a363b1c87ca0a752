/*
 * Adds the centre tab's content prefab under this object, shifted 11.3 units down like the squad
 * view, and passes the result on for display.
 */
using UnityEngine;

public class WarSettlement_Tab_C : MonoBehaviour {
    public void Init(sProt5118 prot5118) {
        GameObject warSettlement_Tab_C_content_prefab = (GameObject)Resources.Load("UI/Warsettlement/Warsettlement_Tab_C_content");
        GameObject contentObj = NGUITools.AddChild(this.gameObject, warSettlement_Tab_C_content_prefab);
        contentObj.transform.localPosition += new Vector3(0f, -11.3f, 0f);
        WarSettlement_Tab_C_content script = contentObj.GetComponent<WarSettlement_Tab_C_content>();
        script.Init(prot5118);
    }
}
