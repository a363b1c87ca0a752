/*
 * Builds a path from a list of points in one of two modes: a Spline on its own GameObject, with
 * one SplineControlNode child per point and a SplineMesh drawing it, or a set of DynamicLeader
 * objects whose _path arrays are assigned directly. CreateSpline must run before any method that
 * reads spline or gObject. Once CreateDynamicLeader has stored a DynamicLeader, the clear, remove
 * and update methods take their leader branch instead. childAry lists the node children in index
 * order, and their names come from GetNodeName so that nodes can be found again by index.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;


public class SplineTool : MonoBehaviour {
    public enum SplineType { HERMITE = 0, BEZIER = 1, BSPLINE = 2 }

    /// <summary>
    /// Root object that carries the Spline, SplineMesh and MeshRenderer, and parents the node
    /// children; CreateSpline replaces it on each call.
    /// </summary>
    GameObject  gObject = null;
    Spline spline = null;
    float _lineScale = 1f;

    List<DynamicLeaderItem> leaderList = null;
    DynamicLeader dynamicLeader = null;

    public float splineH = 0.3f;
    public float _headLength = 4.0f;

    /// <summary>
    /// Node GameObjects in index order; the last entry is always the highest-index node, which is
    /// what the trimming code removes first.
    /// </summary>
    private ArrayList childAry = new ArrayList();

    public void Start() {
    }

    public bool SceneChanged() {
        return spline.SceneChanged;
    }

    public void SetSceneChanged(bool b) {
        spline.SceneChanged = b;
    }

    public bool SceneChangedMouseUp() {
        return spline.SceneChangedMouseUp;
    }

    public void SetSceneChangedMouseUp(bool b) {
        spline.SceneChangedMouseUp = b;
    }

    /// <summary>
    /// Samples at parameters 0, 1/size, …, (size-1)/size, skips any sample that lands exactly on
    /// Vector3.zero, then always appends the point at 1. For size 4 it samples 0, 0.25, 0.5 and
    /// 0.75 and adds 1.0, so it returns at most five entries.
    /// </summary>
    public ArrayList GetSplineAllPos(int size) {
        ArrayList ary = new ArrayList(size);
        float pace = 1.0f / size;
        float index = 0.0f;
        for (int i = 0; i < size; i++) {
            Vector3 pos = spline.GetPositionOnSpline(index);
            index += pace;
            if (pos != Vector3.zero) {
                ary.Add(pos);
            }
        }
        ary.Add(spline.GetPositionOnSpline(1.0f));

        return ary;
    }

    /// <summary>
    /// Creates one main leader, then four more from the same prefab named dynamicLeader0 to
    /// dynamicLeader3. If instantiation fails, that item's dynamicLeader stays null.
    /// </summary>
    public void CreateDynamicLeader(Vector3 pos) {
        GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/DynamicLeader"), pos, Quaternion.identity);
        if (go != null) {
            dynamicLeader = go.GetComponent<DynamicLeader>();
        }

        leaderList = new List<DynamicLeaderItem>(4);
        GameObject prefab = (GameObject)Resources.Load("Prefabs/DynamicLeader");
        for (int i = 0; i < 4; i++) {
            DynamicLeaderItem item = new DynamicLeaderItem();
            GameObject outObj = (GameObject)Instantiate(prefab, pos, Quaternion.identity);
            if (outObj != null) {
                outObj.name = "dynamicLeader" + i;
                item.dynamicLeader = outObj.GetComponent<DynamicLeader>();
            }
            this.leaderList.Add(item);
        }
    }

    public void CreateSpline(SplineType type, Vector3 pos, float scale = 1.0f) {
        _lineScale = scale;

        // Every spline sits at height splineH, whatever y the caller passes.
        pos.y = splineH;

        // The old root is destroyed and childAry is emptied, so node indexes restart at zero.
        if (gObject != null) {
            Destroy(gObject);
            childAry.Clear();
        }

        /*
         * build Spline
         */
        gObject = new GameObject();

        // The name stays the same for every SplineType.
        gObject.name = "Spline_hermite";
        gObject.transform.localPosition = pos;
        gObject.transform.localRotation = Quaternion.identity;
        gObject.transform.localScale = Vector3.one;
        spline = gObject.AddComponent<Spline>();

        if (spline == null) {
            Debug.Log("Not find spline");
            return;
        }

        // Node changes reach the spline only through the explicit UpdateSplineComponents calls
        // that follow each edit.
        spline.updateMode = Spline.UpdateMode.DontUpdate;
        if (type == SplineType.BEZIER) {
            spline.interpolationMode = Spline.InterpolationMode.Bezier;
        } else if (type == SplineType.BSPLINE) {
            spline.interpolationMode = Spline.InterpolationMode.BSpline;
        } else if (type == SplineType.HERMITE) {
            spline.interpolationMode = Spline.InterpolationMode.Hermite;
        }

        // The spline starts with no node transforms.
        spline.splineNodesTransform = new Transform[0];

        /*
        * build Mesh
        */
        SplineMesh splineMesh = gObject.AddComponent<SplineMesh>();
        if (splineMesh == null) {
            Debug.Log("Not find splineMesh");
            return;
        }

        splineMesh.segmentCount = 50;
        splineMesh.spline = spline;


        GameObject meshObj = (GameObject)Resources.Load("Models/box1");
        if (meshObj == null) {
            Debug.Log("Not find Object mesh");
            return;
        }

        splineMesh.baseMesh = meshObj.GetComponent<MeshFilter>().mesh;
        // Tube width follows scale; for example, scale 0.5 gives an xyScale of 1 by 1.
        splineMesh.xyScale.x = 2.0f * scale;
        splineMesh.xyScale.y = 2.0f * scale;

        splineMesh.uvScale.x = 0.0f;
        splineMesh.uvScale.y = 0.0f;

        MeshRenderer renderer = gObject.AddComponent<MeshRenderer>();
        Material m = (Material)Resources.Load("Materials/Checkered");
        if (m == null) {
            Debug.Log("Not find meshRender's Materials");
            return;
        }
        renderer.material = m;

    }

    /// <summary>
    /// In spline mode this removes every node and rebuilds; in leader mode it clears the main
    /// leader and each list item.
    /// </summary>
    public void ClearSpline() {
        if (dynamicLeader == null) {
            ClearChilds();
            UpdateSplineComponents();
        } else {
            dynamicLeader.Clear();
            foreach (DynamicLeaderItem item in this.leaderList) {
                item.dynamicLeader.Clear();
            }
        }
    }

    /// <summary>
    /// In spline mode this drops the highest-index node. In leader mode it walks leaderList,
    /// clearing each item with two or fewer points until the first longer path loses its first
    /// point. For example, path lengths 2 and 5 leave item 0 cleared and item 1 with 4 points.
    /// </summary>
    public void ReMoveLastChild() {
        if (dynamicLeader == null) {
            if (childAry.Count > 0) {
                GameObject gobj = (GameObject)childAry[childAry.Count - 1];
                childAry.Remove(gobj);
                if (gobj != null) {
                    ReMoveChild(gobj.name);
                }
            }

            UpdateSplineComponents();
        } else {
            for (int i = 0; i < this.leaderList.Count; i++) {
                DynamicLeaderItem item = this.leaderList[i];
                if (item.dynamicLeader != null && item.dynamicLeader._path.Length > 2) {
                    Vector3[] newPath = new Vector3[item.dynamicLeader._path.Length - 1];
                    for (int j = 0; j < item.dynamicLeader._path.Length - 1; j++) {
                        newPath[j] = item.dynamicLeader._path[j+1];
                    }
                    item.dynamicLeader._path = newPath;
                    item.dynamicLeader.RebuildMesh();
                    break;
                } else {
                    item.dynamicLeader.Clear();
                }
                
            }
        }
    }

    /// <summary>
    /// The i-th Vector3[] goes to the i-th leader; leaders beyond vAry.Count are cleared.
    /// </summary>
    public void UpdataSplineList(ArrayList vAry) {
        for (int i = 0; i < this.leaderList.Count; i++) {
            if (i >= vAry.Count) {
                this.leaderList[i].dynamicLeader.Clear();
            } else {
                Vector3[] vAryItem = (Vector3[])vAry[i];
                // Walks back from the second-to-last point and measures its straight distance to
                // the last point, stopping at the first point at least _headLength away and
                // capping at _headLength. If none reaches it, the distance to the first point is
                // used. With _headLength 4 and distances 1, 3 and 5, it stops at 5, caps to 4, and
                // the head becomes 3.8.
                if (vAryItem.Length >= 2) { // 计算倒数第一个节点到字典末尾的距离
                    Vector3 p1 = vAryItem[vAryItem.Length - 1];
                    float length = 0f;
                    for (int j = vAryItem.Length - 2; j >= 0; j--) {
                        Vector3 p2 = vAryItem[j];
                        length = Vector3.Distance(p2, p1);

                        if (length >= this._headLength) {
                            length = this._headLength;
                            break;
                        }
                    }
                    this.leaderList[i].dynamicLeader._headLength = length - 0.2f;
                }
                this.leaderList[i].dynamicLeader._path = vAryItem;
                this.leaderList[i].dynamicLeader.RebuildMesh();

            }
        }
    }

    /// <summary>
    /// In leader mode a point is kept only if it is more than 0.2 from the raw point before it, not
    /// from the last kept point; the first point is always kept.
    /// </summary>
    public void UpdataSpline(ArrayList posAry) {
        if (dynamicLeader == null) {
            SetupChildren(gObject, posAry);

            UpdateSplineComponents();
        } else {
            ArrayList arAry = new ArrayList();
            for (int i = 0; i < posAry.Count; i++) {
                Vector3 p = (Vector3)posAry[i];
                if (i == 0) {
                    arAry.Add(p);
                } else {
                    Vector3 p2 = (Vector3)posAry[i - 1];
                    if (Vector3.Distance(p, p2) > 0.2f) {
                        arAry.Add(p);
                    }
                }
            }

            if (arAry.Count >= 2) {
                Vector3 p1 = (Vector3)arAry[arAry.Count - 1];
                Vector3 p2 = (Vector3)arAry[arAry.Count - 2];

                // A final segment shorter than the head gets an extra point along its direction.
                // For example, p2 at (0,0,0), p1 at (1,0,0) and a head of 4 add (4,0,0).
                if (Vector3.Distance(p1, p2) < this.dynamicLeader._headLength) {
                    Vector3 n = p2 + (p1 - p2).normalized * this.dynamicLeader._headLength;
                    arAry.Add(n);
                }
            }

            dynamicLeader._path = (Vector3[])arAry.ToArray(typeof(Vector3));
            dynamicLeader.RebuildMesh();
        }
    }

    /// <summary>
    /// Each node is unparented before Destroy, which takes effect later in the frame, so the
    /// UpdateSplineComponents call that follows no longer finds it under gObject.
    /// </summary>
    private void ClearChilds() {
        childAry.Clear();
        SplineControlNode[] nodeAry = gObject.GetComponentsInChildren<SplineControlNode>();
        foreach (SplineControlNode node in nodeAry) {
            node.GetTransform.parent = null;
            Destroy(node.GetTransform.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the nodes first, then the mesh when a SplineMesh is attached.
    /// </summary>
    private void UpdateSplineComponents() {
        spline.UpdateSplineNodes();
        if (spline.GetComponent<SplineMesh>()) {
            spline.GetComponent<SplineMesh>().UpdateMesh();
        }
    }

    /// <summary>
    /// Destroys every descendant of gObject with this name, not only the first match, unparenting
    /// each one for the same reason as in ClearChilds.
    /// </summary>
    private void ReMoveChild(string name) {
        Transform[] ts = gObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts) {
            if (gObject != t.gameObject && t.IsChildOf(gObject.transform) && t.gameObject.name == name) {
                t.parent = null;
                Destroy(t.gameObject);
            }
        }
    }

    /// <summary>
    /// Returns the first descendant, other than gObject itself, with a matching name, or null.
    /// </summary>
    private GameObject GetChild(string name) {
        Transform[] ts = gObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts) {
            if (gObject != t.gameObject && t.IsChildOf(gObject.transform) && t.gameObject.name == name) {

                return t.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Places six nodes one unit apart along local z, from -5.5 to -0.5.
    /// </summary>
    private void TestSetupChildren(GameObject gObject) {
        int num = 6;
        GameObject[] cubes = new GameObject[num];
        for (int i = 0; i < num; i++) {
            cubes[i] = new GameObject();
            cubes[i].name = GetNodeName(i);
            cubes[i].transform.parent = gObject.transform;
            cubes[i].transform.localPosition = -Vector3.forward * 5.5f + Vector3.forward * i;
            cubes[i].transform.localRotation = Quaternion.identity;
            cubes[i].transform.localScale = Vector3.one;
            cubes[i].AddComponent<SplineControlNode>();

        }
    }

    /// <summary>
    /// Trims trailing nodes while there are more nodes than points, then creates a node for each
    /// new index or moves the existing one found by name. Local y is set to 0, so every node stays
    /// at the root's splineH height.
    /// </summary>
    private void SetupChildren(GameObject gObject, ArrayList posAry) {
        // del Childs
        while (posAry.Count < childAry.Count) {
            GameObject gobj = (GameObject)childAry[childAry.Count - 1];
            childAry.Remove(gobj);
            if (gobj != null) {
                ReMoveChild(gobj.name);
            }
        }

        for (int i = 0; i < posAry.Count; i++) {
            Vector3 p = (Vector3)posAry[i];
            if (i >= childAry.Count) {
                GameObject cube = new GameObject();
                cube.name = GetNodeName(i);
                cube.transform.parent = gObject.transform;
                cube.transform.localPosition = new Vector3(p.x, 0f, p.z);
                cube.transform.localRotation = Quaternion.identity;
                cube.transform.localScale = Vector3.one;
                cube.AddComponent<SplineControlNode>();
                childAry.Add(cube);
            } else {
                GameObject child = GetChild(GetNodeName(i));

                if (child) {
                    child.transform.localPosition = new Vector3(p.x, 0f, p.z);
                }
            }
        }
    }

    /// <summary>
    /// Adds one zero for each of 10, 100 and 1000 that num is below, so 5 becomes "0005", 42
    /// becomes "0042" and 1234 becomes "1234".
    /// </summary>
    private string GetNodeName(int num) {
        string s = string.Empty;
        for (int i = 1; i < 4; i++) {
            if (num < Mathf.Pow(10f, i)) {
                s += "0";
            }
        }

        return s + num;
    }
}
