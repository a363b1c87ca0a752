/*
 * Renders fog of war as a single quad textured with a _resolution-square ARGB texture whose pixel
 * alpha marks fog. ReBuildFog builds the quad, the texture and an opaque colour buffer. Each
 * frame, Update calls up to _lampPerFrame registered delegates, each given this worker, and
 * UpdateEyesight clears alpha in circles of the buffer. After every delegate has run, the buffer
 * is uploaded and refilled with full alpha for the next round. FadeIn and FadeOut ramp the
 * material's alpha over time and switch the component and its renderer on or off.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 战争迷雾，像素效果脚本
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class WarFogPix : WarFogWorker {

    private int _inxDelegat;
	private Transform _myTransform;
    private Texture2D _texture;
    private Color[] _clrs;

    private void Awake()
    {
		_myTransform = this.transform;

        Material mt = Resources.Load("Materials/War Fog Pix") as Material;
        this.renderer.material = mt;
    }

    // Use this for initialization
    private void Start() {
        ReBuildFog();
    }
	
	// Update is called once per frame
	private void Update() {

        int c = _delegats.Count;
		for (int step = 0; step < _lampPerFrame; ++step) {

			// After the last delegate, the round ends: the buffer is pushed to the texture and
			// reset to opaque, so a pixel stays clear only if a delegate clears it again next
			// round. With no delegates, this upload happens every frame.
			if (_inxDelegat < c) {
				_delegats[_inxDelegat](this);
			} else {
				this._texture.SetPixels(_clrs, 0);
				this._texture.Apply();
				for (int i = 0; i < _clrs.Length; ++i) {
					_clrs[i].a = 1;
				}
				_inxDelegat = 0;
				break;
			}

			++_inxDelegat;
		}
	}

    /// <summary>
    /// Outlines in the editor the same centred square of width _planeWidth that ReBuildFog fills.
    /// </summary>
    private void OnDrawGizmosSelected() {
		Vector3[] _vertics = new Vector3[4];
        float d = 0.5f * _planeWidth;

        _vertics[0].x = -d; _vertics[0].y = 0; _vertics[0].z = -d;
        _vertics[1].x = d; _vertics[1].y = 0; _vertics[1].z = -d;
        _vertics[2].x = d; _vertics[2].y = 0; _vertics[2].z = d;
        _vertics[3].x = -d; _vertics[3].y = 0; _vertics[3].z = d;

        for (int i = 0; i < 4; ++i) {
            _vertics[i] = this.transform.TransformPoint(_vertics[i]);
        }

        Gizmos.DrawLine(_vertics[0], _vertics[1]);
        Gizmos.DrawLine(_vertics[1], _vertics[2]);
        Gizmos.DrawLine(_vertics[2], _vertics[3]);
        Gizmos.DrawLine(_vertics[3], _vertics[0]);
    }

    /// <summary>
    /// 重建战争迷雾
    /// </summary>
    public override void ReBuildFog() {
        Vector3 pos0 = new Vector3(-_planeWidth * 0.5f, 0 , -_planeWidth * 0.5f);

        Vector3[] vertices = new Vector3[4];
        Vector2[] uvs = new Vector2[4];
        int[] triangles = new int[6];

        int i = 0;

        // Vertices run x-major: 0 is (-,-), 1 is (-,+), 2 is (+,-) and 3 is (+,+), with UVs of 0
        // or 1 on each axis.
        for (int ix = 0; ix < 2; ++ix) {
            for (int iz = 0; iz < 2; ++iz) {
                vertices[i] = pos0 + new Vector3(ix * _planeWidth, 0, iz * _planeWidth);
                uvs[i] = new Vector2(ix, iz);
                ++i;
            }
        }

        // Construct new triangles
        triangles[0] = 0;
        // The triangles (0,1,2) and (2,1,3) share the 1-2 diagonal and together cover the quad.
        triangles[1] = 1;
        triangles[2] = 2;
        triangles[3] = 2;
        triangles[4] = 1;
        triangles[5] = 3;


        Mesh mesh = this.GetComponent<MeshFilter>().mesh;

        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;

        mesh.RecalculateNormals();

        // The texture is recreated without mipmaps on each rebuild, and the material alpha is
        // reset to _FogAlpha.
        _texture = new Texture2D(this._resolution, this._resolution, TextureFormat.ARGB32, false);

        Material mt = this.renderer.material;
        mt.mainTexture = _texture;

        this.SetFogDensity(mt, _FogAlpha);

        // The buffer starts black with alpha 1, so the whole plane is fogged until UpdateEyesight
        // clears pixels.
        _clrs = new Color[_resolution * _resolution];
        for (i = 0; i < _clrs.Length; ++i) {
            _clrs[i].a = 1;
        }
    }

    /// <summary>
    /// 更新视野
    /// </summary>
    /// <param name="center"> 視野中心</param>
    /// <param name="radius"> 半徑</param>
    public override void UpdateEyesight(Vector3 center, float radius) {
		// The point is moved into local space and flattened onto the plane before being mapped to
		// pixels.
		center = _myTransform.InverseTransformPoint(center);
	    center.y = 0;

		// Maps a local position to a pixel. For example, with width 100, resolution 64 and
		// center.x 25, this gives (0.25+0.5)×64 = 48, and a radius of 10 gives size round(6.4) =
		// 6.
		int x = Mathf.RoundToInt((center.x / _planeWidth + 0.5f) * _resolution);
        int y = Mathf.RoundToInt((center.z / _planeWidth + 0.5f) * _resolution);
        int size = Mathf.RoundToInt(radius / _planeWidth * _resolution);

        // Clamps the search box to the texture so the buffer index stays in range.
        int xMin = Mathf.Max(0, x - size);
        int xMax = Mathf.Min(x + size, _resolution - 1);
        int yMin = Mathf.Max(0, y - size);
        int yMax = Mathf.Min(y + size, _resolution - 1);

        int r = size * size;
        int i, j, idis, jdis, diff;

        for (i = xMin; i <= xMax; ++i) {
            for (j = yMin; j <= yMax; ++j) {
                jdis = j - y;
                idis = i - x;
                diff = jdis * jdis + idis * idis;
                // Uses a strict comparison of squared pixel distances, so only pixels closer than
                // size clear, and a radius that rounds to 0 clears nothing.
                if (r > diff) {
                    _clrs[j * _resolution + i].a = 0;
                }
            }
            // end j
        }
        // end i
    }

    /// <summary>
    /// 渐开
    /// </summary>
    /// <param name="time"></param>
	public override void FadeIn(float time) {
		// Stops any running fade coroutine first, so an earlier FadeOut cannot switch the renderer
		// off partway through this fade.
		StopAllCoroutines();
		StartCoroutine(ProcessFadeIn(time));
    }

	private IEnumerator ProcessFadeIn(float time) {
	    Renderer rd = this.renderer;

	    this.enabled = true;
	    rd.enabled = true;

	    Material mt = rd.material;
		// With a time of zero or less, the ramp is skipped and full density applies at once.
		if (time > 0) {
	        float st = Time.time;
	        float k = 1.0f / time;
	        for (;;) {
	            // t rises from 0 to 1 over the given time. For example, with time 2, density is
	            // _FogAlpha×0.25 after 0.5 s.
	            float t = (Time.time - st) * k;
	            if (t > 1) {
	                break;
	            }
	            SetFogDensity(mt, _FogAlpha * t);
	            yield return null;
	        }
		}

        SetFogDensity(mt, _FogAlpha);
    }

    /// <summary>
    /// 渐关
    /// </summary>
    /// <param name="time"></param>
	public override void FadeOut(float time){
		StartCoroutine(ProcessFadeOut(time));
    }

	private IEnumerator ProcessFadeOut(float time) {
        Renderer rd = this.renderer;

		if (time > 0) {
            Material mt = rd.material;
            float st = Time.time;
            float k = 1.0f / time;

			for (;;) {
				float t = 1 - (Time.time - st) * k;
				if (t < 0) {
					break;
				}
				SetFogDensity(mt, _FogAlpha * t);
				yield return null;
			}
		}
	
		// Disabling the component also stops Update, so no buffer uploads happen until FadeIn
		// enables it again.
		this.enabled = false;
	    rd.enabled = false;
    }

    /// <summary>
    /// 设置雾密度
    /// </summary>
    /// <param name="mt"></param>
    /// <param name="density"></param>
    private void SetFogDensity(Material mt, float density) {
        // The fog is drawn as a black tint whose alpha is the density.
        mt.color = new Color(0, 0, 0, density);
    }
}
