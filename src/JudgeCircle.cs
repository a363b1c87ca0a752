/*
 * Keeps a circle's radius, colour, material name and visibility in public fields, and each setter
 * applies its value to the transform or renderer. A material swap reapplies the stored colour, so
 * the new material keeps the colour that was chosen.
 */
using UnityEngine;

//船脚下的判定圈: 半径、颜色、材质(操作/回放阶段不同)、显隐
public class JudgeCircle : MonoBehaviour
{
	public float radius = 1f;
	public Color color = Color.white;
	public string materialName = string.Empty;
	public bool visible = true;

	public void setRadius(float r)
	{
		radius = r;
		// The x and z scale is the diameter and y stays 1; r = 1.5 gives localScale (3, 1, 3).
		transform.localScale = new Vector3(r * 2, 1, r * 2);
	}

	public void setColor(Color c)
	{
		color = c;
		if (renderer != null && renderer.material != null)
		{
			renderer.material.color = c;
		}
	}

	public void setMaterial(string matName)
	{
		materialName = matName;
		if (renderer != null)
		{
			Material m = Resources.Load("Ships/ShipStatus/Materials/" + matName) as Material;
			if (m != null)
			{
				// Load failures leave the old material in place, but materialName is still
				// updated.
				renderer.material = m;
				renderer.material.color = color;
			}
		}
	}

	public void setVisible(bool v)
	{
		visible = v;
		if (renderer != null)
		{
			renderer.enabled = v;
		}
	}
}
