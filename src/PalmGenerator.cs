/*
 * Scatters palms over a parent terrain object and draws them as one combined mesh of camera-facing
 * quads plus small ground quads. Start waits five frames, then Generate raycasts a jittered grid
 * over the parent's bounds and stores flat, low Island hits in parallel arrays relative to this
 * object. Sort orders the palms by camera distance and thins the far ones, and GenerateMesh builds
 * the mesh from the palms marked shown. Every 0.2 s, Update either rebuilds after a large camera
 * move or, for a smaller one, only re-aims the billboard vertices through UpdateMesh.
 */
using System;
using System.Collections;
[Serializable]
public class PalmGenerator : UnityEngine.MonoBehaviour
{
    public PalmGenerator()
    {
        num = 100;
        scaleMin = 16f;
        scaleMax = 22f;
        spread = 15f;
        lastCamPos = UnityEngine.Vector3.zero;
        lastMyPos = UnityEngine.Vector3.zero;
        // These squared thresholds mean 30 units of camera movement before re-aiming and 200 units
        // before a re-sort. Sort recomputes both once palms are near.
        updateMeshDistanceSqr = 900;
        updateSortDistanceSqr = 40000;
    }

    public UnityEngine.GameObject palmPrefab;
    public int num;
    private float scaleMin;
    private float scaleMax;
    public float spread;
    public UnityEngine.Vector3[] palmPos;
    public bool[] palmShow;
    public float[] palmDist;
    /// <summary>
    /// x holds the palm's size and y its type from 0 to 4, which selects the atlas cell and the uvy
    /// entry.
    /// </summary>
    public UnityEngine.Vector2[] palmSI;
    public UnityEngine.Vector3[] palmNormal;
    public UnityEngine.Vector3 lastCamPos;
    public UnityEngine.Vector3 lastMyPos;
    public int showNum;
    public Tangent tangent;
    /// <summary>
    /// Fraction of the billboard height for each type, used both to shorten the quad and to crop
    /// its atlas cell to match.
    /// </summary>
    [NonSerialized]
    public static float[] uvy = new float[]{0.88f, 0.65f, 0.8f, 0.88f, 0.95f};
    /// <summary>
    /// Sort sets this when no palm lies within 1000 units of the camera. Mesh building then does
    /// nothing and the previous mesh stays.
    /// </summary>
    public bool tooFar;
    public float updateMeshDistanceSqr;
    public float updateSortDistanceSqr;
    private bool ready;
    private float time;
    public UnityEngine.Vector3 lastSortPos;
    
    public IEnumerator Start()
    {
        tangent = ((Tangent)(GetComponent(typeof(Tangent))));
        // Generate runs five frames later. Sort, called inside it, reads CameraMovement.t without
        // a null check.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        lastMyPos = transform.position;
        Generate();
        ready = true;
    }

    public void Update()
    {
        if (ready && !(time >= UnityEngine.Time.time))
        {
            // Palms are stored relative to this object, so the remembered camera points shift by
            // the same delta and keep their distances to the palms.
            if (lastMyPos != transform.position)
            {
                lastCamPos = (lastCamPos + (transform.position - lastMyPos));
                lastSortPos = (lastSortPos + (transform.position - lastMyPos));
                lastMyPos = transform.position;
            }
            time = (UnityEngine.Time.time + 0.2f);
            if (CameraMovement.t)
            {
                // Nothing happens until the camera is farther than the square root of
                // updateMeshDistanceSqr from where the billboards last faced.
                if (((CameraMovement.t.position - lastCamPos).sqrMagnitude <= updateMeshDistanceSqr))
                {
                }
                else
                {
                lastCamPos = CameraMovement.t.position;
                // A move beyond the sort threshold re-sorts and rebuilds. A shorter move only
                // re-aims vertices, which stays valid because the shown set and its order are
                // unchanged.
                if (!(((CameraMovement.t.position - lastSortPos).sqrMagnitude <= updateSortDistanceSqr)))
                {
                    Sort();
                    GenerateMesh();
                    lastSortPos = lastCamPos;
                }
                else
                {
                    UpdateMesh();
                }

                }

            }

        }

    }

    public void Generate()
    {
        // The parent's bounds set the area to cover. The object then detaches and resets rotation
        // and scale, so local offsets equal world offsets.
        UnityEngine.Bounds bounds = transform.parent.renderer.bounds;
        transform.parent = null;
        transform.rotation = UnityEngine.Quaternion.identity;
        transform.localScale = new UnityEngine.Vector3(1, 1, 1);
        // A vegetation slider of 0 gives 35-unit spacing, and 1 gives 20-unit spacing.
        spread = UnityEngine.Mathf.Lerp(35f, 20f, MUI_data.GetFloat(eSlider.vegetation));
        // This is the capacity of the temporary arrays. Area divided by spread is well above the
        // roughly area/spread² grid points visited; a 1000 by 1000 bound at spacing 25 gives 40000
        // slots for about 1600 points.
        num = ((int)((bounds.size.x * bounds.size.z) / spread));
        UnityEngine.Vector3[] tempPos = new UnityEngine.Vector3[num];
        UnityEngine.Vector2[] tempSI = new UnityEngine.Vector2[num];
        UnityEngine.Vector3[] tempNormal = new UnityEngine.Vector3[num];
        UnityEngine.Vector3 zero = transform.position;
        zero.y = 0;
        int valid = 0;
        float i = bounds.min.x;
        while ((i < (bounds.max.x - spread)))
        {
            float j = bounds.min.z;
            while ((j < (bounds.max.z - spread)))
            {
                // Each point is jittered by up to half a spacing in x and z. The ray starts at
                // height 260 and reaches down to height 5.
                UnityEngine.Vector3 rayPos = new UnityEngine.Vector3((i + UnityEngine.Random.Range(-spread / 2, spread / 2)), 260, (j + UnityEngine.Random.Range(-spread / 2, spread / 2)));
                UnityEngine.RaycastHit hit = default(UnityEngine.RaycastHit);
                if (UnityEngine.Physics.Raycast(rayPos, -UnityEngine.Vector3.up, out hit, 255) && hit.collider.gameObject.tag == "Island")
                {
                    // A palm is placed only where the surface is nearly flat (normal y above 0.91)
                    // and below height 120.
                    if ((hit.normal.y > 0.91f))
                    {
                        if ((hit.point.y < 120))
                        {
                            tempPos[valid] = (hit.point - transform.position);
                            tempNormal[valid] = hit.normal;
                            float size = UnityEngine.Random.Range(scaleMin, scaleMax);
                            int type = UnityEngine.Random.Range(0, 5);
                            // Size falls in [16, 22) and type is an integer from 0 to 4.
                            tempSI[valid] = new UnityEngine.Vector2(size, type);
                            valid++;
                        }

                    }

                }

                j = (j + spread);
            }

            i = (i + spread);
        }

        // Only the valid entries are copied into exactly sized arrays. palmShow and palmDist are
        // filled by Sort.
        int validCount = valid;
        palmPos = new UnityEngine.Vector3[validCount];
        palmShow = new bool[validCount];
        palmNormal = new UnityEngine.Vector3[validCount];
        palmSI = new UnityEngine.Vector2[validCount];
        palmDist = new float[validCount];
        valid = 0;
        while ((valid < validCount))
        {
            palmPos[valid] = tempPos[valid];
            palmNormal[valid] = tempNormal[valid];
            palmSI[valid] = tempSI[valid];
            valid++;
        }

        Sort();
        GenerateMesh();
    }

    private void Sort()
    {
        int count = palmDist.Length;
        UnityEngine.Vector3 camPos = (CameraMovement.t.position - transform.position);
        tooFar = true;
        int i = 0;
        while ((i < count))
        {
            palmDist[i] = (camPos - palmPos[i]).sqrMagnitude;
            // 1000000 is 1000 units squared. With zero palms, tooFar stays true and the method
            // returns before palmDist[count - 1] is read.
            if ((tooFar && (palmDist[i] < 1000000)))
            {
                tooFar = false;
            }

            i++;
        }

        if (tooFar)
        {
            return;
        }

        int j;
        // Exchange sort, descending: after pass j, index j holds the largest remaining distance,
        // so the nearest palms end up last.
        for (j = 0; j < (count - 1); j++)
        {
            i = (j + 1);
            while ((i < count))
            {
                if ((palmDist[i] > palmDist[j]))
                {
                    Swap(i, j);
                }

                i++;
            }

        }

        // After the sort, this is the nearest palm's squared distance. At 100 units (10000), the
        // mesh threshold becomes 2500 (50 units) and the sort threshold clamps up to 40000 (200
        // units). The clamp keeps it between 200 and 350 units.
        float maxSqr = palmDist[(count - 1)];
        updateMeshDistanceSqr = (maxSqr * 0.25f);
        updateSortDistanceSqr = UnityEngine.Mathf.Clamp((maxSqr * 4), 40000, 122500);
        showNum = 0;
        i = 0;
        // Density is set by index from the end: the nearest 150 are all shown, the next 150 two in
        // three, the next 500 every other, the next 500 every third, and the rest every fifth.
        // With 2000 palms this shows 140 + 166 + 250 + 100 + 150 = 806.
        while ((i < count))
        {
            if (i < (count - 1300))
            {
                if (((i % 5) == 0))
                {
                palmShow[i] = true;
                showNum++;
                }
                else
                {
                    palmShow[i] = false;
                }
            }
            else if (i < (count - 800))
            {
                if (((i % 3) == 0))
                {
                palmShow[i] = true;
                showNum++;
                }
                else
                {
                    palmShow[i] = false;
                }
            }
            else if (i < (count - 300))
            {
                if (((i % 2) == 0))
                {
                palmShow[i] = true;
                showNum++;
                }
                else
                {
                    palmShow[i] = false;
                }
            }
            else if (i < (count - 150))
            {
                if (((i % 3) < 2))
                {
                palmShow[i] = true;
                showNum++;
                }
                else
                {
                    palmShow[i] = false;
                }
            }
            else
            {
                palmShow[i] = true;
                showNum++;
            }

            i++;
        }

    }

    /// <summary>
    /// Moves the entry in all four parallel arrays together. palmShow is left alone because Sort
    /// rewrites it afterwards.
    /// </summary>
    private void Swap(int i,
            int j)
    {
        UnityEngine.Vector3 tempPos = palmPos[i];
        palmPos[i] = palmPos[j];
        palmPos[j] = tempPos;
        UnityEngine.Vector2 tempSI = palmSI[i];
        palmSI[i] = palmSI[j];
        palmSI[j] = tempSI;
        float temp = palmDist[i];
        palmDist[i] = palmDist[j];
        palmDist[j] = temp;
        tempPos = palmNormal[i];
        palmNormal[i] = palmNormal[j];
        palmNormal[j] = tempPos;
    }

    /// <summary>
    /// Each shown palm gets 8 vertices and 12 indices: a vertical quad facing lastCamPos, and a
    /// flat quad raised 0.7 and tilted with the ground normal.
    /// </summary>
    private void GenerateMesh()
    {
        if (tooFar)
        {
            return;
        }

        UnityEngine.Vector3[] ver = new UnityEngine.Vector3[(showNum * 8)];
        int[] tris = new int[(showNum * 12)];
        UnityEngine.Vector2[] uvs = new UnityEngine.Vector2[(showNum * 8)];
        int shownIndex = 0;
        int i;
        for (i = 0; i < palmPos.Length; i++)
        {
            if (!palmShow[i])
            {
                continue;
            }

            UnityEngine.Vector3 pos = palmPos[i];
            float size0 = palmSI[i].x;
            // pos plus transform.position is the palm's world point. Crossing the camera-to-palm
            // direction with up gives a horizontal vector across the line of sight.
            UnityEngine.Vector3 rot0 = UnityEngine.Vector3.Cross((pos - lastCamPos + transform.position), UnityEngine.Vector3.up);
            // The half-width is size/3 and the height is size times uvy[type]. Size 20 with type 4
            // gives a quad about 13.3 wide and 19 tall.
            UnityEngine.Vector3 offset0 = ((rot0.normalized * size0) / 3);
            UnityEngine.Vector3 up = new UnityEngine.Vector3(0, 1, 0) * size0;
            // The size is reduced only after the billboard offsets are computed, so only the
            // ground quad uses 0.7 of it.
            size0 *= 0.7f;
            UnityEngine.Vector3 normal = palmNormal[i];
            // For a flat normal these point along +z and -x, so the four points form a square
            // around the base, lying in the ground plane.
            UnityEngine.Vector3 offset7 = (UnityEngine.Vector3.Cross(UnityEngine.Vector3.right, normal) * size0);
            UnityEngine.Vector3 offset8 = (UnityEngine.Vector3.Cross(UnityEngine.Vector3.forward, normal) * size0);
            int type = ((int)palmSI[i].y);
            up *= uvy[type];
            int vertexStart = (shownIndex * 8);
            ver[vertexStart] = (pos + offset0);
            ver[(vertexStart + 1)] = (pos - offset0);
            ver[(vertexStart + 2)] = (pos + offset0 + up);
            ver[(vertexStart + 3)] = (pos - offset0 + up);
            pos += (UnityEngine.Vector3.up * 0.7f);
            ver[(vertexStart + 4)] = (pos + offset8);
            ver[(vertexStart + 5)] = (pos + offset7);
            ver[(vertexStart + 6)] = (pos - offset8);
            ver[(vertexStart + 7)] = (pos - offset7);
            // Atlas cells are a third wide and half high, with types 0 to 2 in the lower row. For
            // example, type 4 spans u from 0.333 to 0.666 and v from 0.5 to 0.975.
            float uvx = ((type % 3) / 3f);
            float uvy0 = ((type / 3) * 0.5f);
            uvs[vertexStart] = new UnityEngine.Vector2(uvx, uvy0);
            uvs[(vertexStart + 1)] = new UnityEngine.Vector2((uvx + 0.333f), uvy0);
            uvs[(vertexStart + 2)] = new UnityEngine.Vector2(uvx, (uvy0 + (0.5f * uvy[type])));
            uvs[(vertexStart + 3)] = new UnityEngine.Vector2((uvx + 0.333f), (uvy0 + (0.5f * uvy[type])));
            // The ground quad always samples the atlas square from 0.75 to 1 in both u and v.
            uvs[(vertexStart + 4)] = new UnityEngine.Vector2(0.75f, 0.75f);
            uvs[(vertexStart + 5)] = new UnityEngine.Vector2(1, 0.75f);
            uvs[(vertexStart + 6)] = new UnityEngine.Vector2(1, 1);
            uvs[(vertexStart + 7)] = new UnityEngine.Vector2(0.75f, 1);
            int triangleStart = (shownIndex * 12);
            // The billboard uses triangles 0-3-1 and 0-2-3, and the ground square uses 4-5-7 and
            // 5-6-7.
            tris[triangleStart] = vertexStart;
            tris[(triangleStart + 1)] = vertexStart + 3;
            tris[(triangleStart + 2)] = vertexStart + 1;
            tris[(triangleStart + 3)] = vertexStart;
            tris[(triangleStart + 4)] = vertexStart + 2;
            tris[(triangleStart + 5)] = vertexStart + 3;
            triangleStart += 6;
            vertexStart += 4;
            tris[triangleStart] = vertexStart;
            tris[(triangleStart + 1)] = vertexStart + 1;
            tris[(triangleStart + 2)] = vertexStart + 3;
            tris[(triangleStart + 3)] = vertexStart + 1;
            tris[(triangleStart + 4)] = vertexStart + 2;
            tris[(triangleStart + 5)] = vertexStart + 3;
            shownIndex++;
        }

        UnityEngine.Mesh mesh = ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
        if (!mesh)
        {
            mesh = new UnityEngine.Mesh();
        }

        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = null;
        mesh.Clear();
        // After Clear, vertices are assigned before triangles so that no index points past the
        // vertex array.
        mesh.vertices = ver;
        mesh.triangles = tris;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        tangent.CreateTangent(mesh);
        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = mesh;
        // Vertices are offsets along world axes from this object, so its rotation has to stay at
        // identity.
        transform.rotation = UnityEngine.Quaternion.identity;
    }

    /// <summary>
    /// Rewrites only the first four vertices of each shown palm and keeps the ground quads, UVs and
    /// triangles from the last GenerateMesh. This relies on palmShow and the sort order being
    /// unchanged since then.
    /// </summary>
    private void UpdateMesh()
    {
        if (tooFar)
        {
            return;
        }

        UnityEngine.Mesh mesh = ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
        if (!mesh)
        {
            mesh = new UnityEngine.Mesh();
        }

        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = null;
        UnityEngine.Vector3[] ver = mesh.vertices;
        int shownIndex = 0;
        int i;
        for (i = 0; i < palmPos.Length; i++)
        {
            if (!palmShow[i])
            {
                continue;
            }

            UnityEngine.Vector3 pos = palmPos[i];
            UnityEngine.Vector3 rot0 = UnityEngine.Vector3.Cross((pos - lastCamPos + transform.position), UnityEngine.Vector3.up);
            UnityEngine.Vector3 offset0 = ((rot0.normalized * palmSI[i].x) / 3);
            // Uses the full size, matching GenerateMesh, where the 0.7 reduction comes after the
            // billboard is built.
            UnityEngine.Vector3 up = new UnityEngine.Vector3(0, 1, 0) * palmSI[i].x;
            int type = ((int)palmSI[i].y);
            up *= uvy[type];
            int vertexStart = (shownIndex * 8);
            ver[vertexStart] = (pos + offset0);
            ver[(vertexStart + 1)] = (pos - offset0);
            ver[(vertexStart + 2)] = (pos + offset0 + up);
            ver[(vertexStart + 3)] = (pos - offset0 + up);
            shownIndex++;
        }

        mesh.vertices = ver;
        mesh.RecalculateNormals();
        tangent.CreateTangent(mesh);
        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = mesh;
    }
}
