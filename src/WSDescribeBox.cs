/*
 * Shows a modal explanation box. DoModal loads the DescribeView prefab once into a static cache,
 * adds an instance under the camera found below the object tagged UIRoot, and fills its title and
 * message. It returns null when the prefab or the root is missing, and the created object
 * otherwise.
 */
using UnityEngine;

public class WSDescribeBox : UIViewBase {
	
	private static GameObject _prefab = null;
	
	public 	UILabel _label;
	public  UILabel _title;

	void Init(string title,string msg){
		_label.text = msg;
		_title.text = title;
		transform.localPosition = new Vector3(0, 0, -900);
	}
	
	void destroy(){
		Destroy(this.gameObject);
	}

	public static GameObject DoModal(string title,string msg){
		//注意，对话框都有它自己的Prefab对象；大家只要点击屏幕任何一个UIRoot的位置，均可生成。
		//因此，应该在每个对话框中初始化一下这个地方（如果还没有初始化）
		if( _prefab == null ){
			_prefab = (GameObject)Resources.Load("UI/DescribeView");
			if( _prefab == null ){
				Debug.LogError("Can't found DescribeView !");
				return null;
			}
		}
		GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
		if( root ==null ){
			Debug.LogError("Can't found UIRoot. If there is one, ensure it's tagged with 'UIRoot'");
			return null;
		}
		// The UIRoot object needs a Camera among its children; the box is parented to that
		// camera's object.
		GameObject gObj = NGUITools.AddChild(root.GetComponentInChildren<Camera>().gameObject, _prefab);
		gObj.GetComponent<WSDescribeBox>().Init(title,msg);
		return gObj;
	}
}
