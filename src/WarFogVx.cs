/*
 * Renders fog of war as a _resolution × _resolution vertex grid, storing each vertex's fog alpha
 * in the x of its UV instead of in a texture. Update runs up to _lampPerFrame registered delegates
 * per frame, each given this worker, and UpdateEyesight lowers target alpha in soft-edged circles.
 * When a round ends, the targets are shown and reset to _FogAlpha. With _fadeRate above zero, a
 * second UV array eases toward the targets every frame and is what the mesh displays. FadeIn and
 * FadeOut ramp _FogAlpha, the value each round resets to.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 战争迷雾，顶点效果脚本
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class WarFogVx : WarFogWorker {

    private int _inxDelegat;

    private Mesh _mesh;
    private Vector3[] _vs;
    private Vector2[] _uvs;
    private Vector2[] _uvsFade;

	private Transform _myTransform;

    private void Awake()
    {
		_myTransform = this.transform;

		_mesh = this.GetComponent<MeshFilter>().mesh;
		_mesh.Clear();

        Material mt = Resources.Load("Materials/War Fog") as Material;
        // Assigning sharedMaterial makes every instance use the one loaded material asset.
        this.renderer.sharedMaterial = mt;
    }
	
	private void Start() {
        BuildMesh();
	}

    private void Update() {

        int c = _delegats.Count;
		for (int step = 0; step < _lampPerFrame; ++step) {

			if (_inxDelegat < c) {
				_delegats[_inxDelegat](this);
			} else {
				// Without fading, the finished targets are shown directly; with fading, the mesh
				// is fed from _uvsFade below instead.
				if (_fadeRate == 0) {
					_mesh.uv = _uvs;
				}
				// 没有delegate了，就将所有的alpha重置为雾的alpha
				for (int i = 0; i < _uvs.Length; ++i) {
					_uvs[i].x = _FogAlpha;
				}
				_inxDelegat = 0;
				break;
			}

			++_inxDelegat;
		}

        // Eases each shown alpha toward its target by _fadeRate×deltaTime per frame. For example,
        // rate 5 at 0.02 s closes 10% of the gap.
        if (_fadeRate > 0) {
            float k = _fadeRate * Time.deltaTime;
            for (int i = 0; i < _uvs.Length; ++i) {
                _uvsFade[i].x = Mathf.Lerp(_uvsFade[i].x, _uvs[i].x, k);
            }
            _mesh.uv = _uvsFade;
        }
    }

    private void OnDrawGizmosSelected()
    {
		Vector3[] _vertics = new Vector3[4];
        float d = 0.5f * _planeWidth;

        _vertics[0].x = -d;	_vertics[0].y = 0; _vertics[0].z = -d;
        _vertics[1].x = d; 	_vertics[1].y = 0; _vertics[1].z = -d;
        _vertics[2].x = d; 	_vertics[2].y = 0; _vertics[2].z = d;
        _vertics[3].x = -d; _vertics[3].y = 0; _vertics[3].z = d;

        for ( int i = 0; i < 4; ++i) {
            _vertics[i] = this.transform.TransformPoint(_vertics[i]);
        }

        Gizmos.DrawLine(_vertics[0], _vertics[1]);
        Gizmos.DrawLine(_vertics[1], _vertics[2]);
        Gizmos.DrawLine(_vertics[2], _vertics[3]);
        Gizmos.DrawLine(_vertics[3], _vertics[0]);
	}

    private void BuildMesh() {
        Vector3 pos = new Vector3(-_planeWidth * 0.5f, 0 , -_planeWidth * 0.5f);
        // Spreads _resolution points across each side. For example, width 100 and resolution 11
        // give a spacing of 10 units.
        float u = _planeWidth / (_resolution - 1);

        // Init Mesh
        int count = _resolution * _resolution;

        _vs = new Vector3[count];
        _uvs = new Vector2[count];
        _uvsFade = new Vector2[count];
		int[] triangles = new int[(_resolution-1) * (_resolution-1) * 6];

        int idx = 0;
        // The vertex index is ix×_resolution+iz, the same order UpdateEyesight uses to find a
        // vertex.
        for (int ix = 0; ix < _resolution; ++ix) {
            for (int iz = 0; iz < _resolution; ++iz) {
                _vs[idx] = pos + new Vector3(ix * u, 0, iz * u);
                ++idx;
            }
        }

		// Both the target array and the shown array start fully fogged at _FogAlpha.
		for (int i = 0; i < count; ++i) {
			_uvs[i] = new Vector2(_FogAlpha, _FogAlpha);
		    _uvsFade[i] = new Vector2(_FogAlpha, _FogAlpha);
		}

        idx = 0;
        // Each grid cell with corner a gets two triangles, (a, a+1, a+R) and (a+R, a+1, a+R+1),
        // which share a diagonal.
        for (int ix = 0; ix < _resolution - 1; ++ix) {
            for (int iz = 0; iz < _resolution - 1; ++iz) {
				triangles[idx    ] = ix * _resolution + iz;
				triangles[idx + 1] = ix * _resolution + iz + 1;
				triangles[idx + 2] = (ix + 1) * _resolution + iz;
				triangles[idx + 3] = triangles[idx + 2];
				triangles[idx + 4] = triangles[idx + 1];
				triangles[idx + 5] = (ix + 1) * _resolution + iz + 1;

				idx += 6;
            }
        }

		_mesh.Clear();
        _mesh.vertices = _vs;
        _mesh.uv = _uvsFade;
        _mesh.triangles = triangles;
		
	    _mesh.RecalculateNormals();
    }

    /// <summary>
    /// 重建战争迷雾
    /// </summary>
    public override void ReBuildFog() {        
        BuildMesh();
    }

    /// <summary>
    /// 更新指定单位的迷雾
    /// </summary>
    /// <param name="center"> 素敵中心</param>
    /// <param name="radius"> 半径</param>
    public override void UpdateEyesight(Vector3 center, float radius) {

        float r2 = radius * radius;

		center = _myTransform.InverseTransformPoint(center);
        center.y = 0;

		// 与裁切有关的参数
		float k = 1 / (1 - _blendRate);
		// With these k and b, alpha = k·d²/r² + b is 0 at d² = blendRate·r² and 1 at d² = r². For
		// example, blendRate 0.5 gives k = 2 and b = -1, so fog is fully clear inside half the
		// squared radius and full at the edge.
		float b = _blendRate / (_blendRate - 1);

        int x = Mathf.RoundToInt((center.x / _planeWidth + 0.5f) * _resolution);
        int y = Mathf.RoundToInt((center.z / _planeWidth + 0.5f) * _resolution);
        int size = Mathf.RoundToInt(radius / _planeWidth * _resolution);

        // The grid box only limits which vertices are tested; the alpha itself comes from real
        // local distances.
        int xMin = x - size;
        int xMax = x + size;
        int yMin = y - size;
        int yMax = y + size;

        int id;
        float xx, yy, diff;

        for (int ix = xMin; ix <= xMax; ++ix) {
            // Indices outside the grid are skipped instead of clamped.
            if (ix >= 0 && ix < _resolution) {
                for (int iy = yMin; iy <= yMax; ++iy) {
                    if (iy < 0 || iy >= _resolution) {
                        continue;
                    }

                    id = ix * _resolution + iy;
                    xx = _vs[id].x - center.x;
                    yy = _vs[id].z - center.z;
                    diff = xx * xx + yy * yy;

                    float alpha = Mathf.Clamp01(k * diff / r2 + b);
                    // Taking the minimum keeps the clearest value where several circles overlap
                    // within a round.
                    _uvs[id].x = Mathf.Min(_uvs[id].x, alpha);
                }                   
            }
        }
    }

    /// <summary>
    /// 淡入
    /// </summary>
    /// <param name="time"></param>
	public override void FadeIn(float time) {
		StartCoroutine(ProcessFadeIn(time));
	}

	private IEnumerator ProcessFadeIn(float time) {
	    this.renderer.enabled = true;

		// Sets _FogAlpha to 0 and rebuilds the mesh so the fog starts clear, then raises _FogAlpha
		// linearly. The grid picks up each value when the next round resets its targets.
		if (time > 0) {
            float st = Time.time;

            float k = 1.0f / time;

            float alpha = _FogAlpha;
            _FogAlpha = 0;
	  	    BuildMesh();


			for (;;) {
				float t = (Time.time - st) * k;
				if (t > 1) {
					break;
				}
				_FogAlpha = alpha * t;
				yield return null;
			}

            _FogAlpha = alpha;
		}
    }

    /// <summary>
    /// 淡出
    /// </summary>
    /// <param name="time"></param>
	public override void FadeOut(float time){
		StartCoroutine(ProcessFadeOut(time));
    }

	private IEnumerator ProcessFadeOut(float time) {
		if (time > 0) {
            float st = Time.time;

		    float k = 1.0f / time;

		    float alpha = _FogAlpha;

			for (;;) {
				float t = 1 - (Time.time - st) * k;
				if (t < 0) {
					break;
				}
				_FogAlpha = alpha * t;
				yield return null;
			}
		
		    // Restores the original _FogAlpha before hiding the renderer, so a later FadeIn ramps
		    // back to the same level.
		    _FogAlpha = alpha;
		}
	
		this.renderer.enabled = false;
    }
}
