/*
 * Scatters bushes over the parent's island surface and draws them all as one mesh of quads that
 * face the camera. Start waits a few frames, then Generate raycasts a jittered grid and fills
 * palmPos with positions relative to this object and palmSI with each bush's size and atlas cell,
 * then sorts them and builds the mesh. After that, Update watches the camera. Small moves only
 * turn the existing vertices through UpdateMesh, while large ones re-sort and rebuild through Sort
 * and GenerateMesh. palmPos, palmSI and palmDist are parallel arrays that every reordering must
 * keep aligned, and both mesh builders aim the quads at lastCamPos, which Update sets before
 * calling them.
 */
using System;
using System.Collections;
/// <summary>
/// Same scheme as PalmGenerator for bushes, but every bush is always drawn as one quad with no
/// ground quad or thinning.
/// </summary>
[Serializable]
public class BushGenerator : UnityEngine.MonoBehaviour
{
    public BushGenerator()
    {
        // These are defaults only; Generate overwrites num with a value derived from the parent's
        // bounds.
        num = 100;
        scaleMin = 8f;
        scaleMax = 17f;
        spread = 15f;
        lastCamPos = UnityEngine.Vector3.zero;
    }

    public UnityEngine.GameObject palmPrefab;
    public int num;
    public float scaleMin;
    public float scaleMax;
    public float spread;
    /// <summary>
    /// Positions are relative to transform.position and are filled by Generate; index i owns
    /// vertices i*4 to i*4+3 of the mesh.
    /// </summary>
    public UnityEngine.Vector3[] palmPos;
    /// <summary>
    /// Holds the camera distance of each bush, written by Sort and kept in step with palmPos by
    /// Swap.
    /// </summary>
    public float[] palmDist;
    /// <summary>
    /// x is the bush size in world units and y is the atlas cell, 0 to 5, stored as a float.
    /// </summary>
    public UnityEngine.Vector2[] palmSI;
    public UnityEngine.Vector3 lastCamPos;
    public Tangent tangent;
    /// <summary>
    /// Set once Generate has finished; Update does nothing before that.
    /// </summary>
    private bool ready;
    /// <summary>
    /// The earliest Time.time at which Update may act again.
    /// </summary>
    private float time;
    /// <summary>
    /// Camera position at the last full re-sort; it starts at the origin.
    /// </summary>
    public UnityEngine.Vector3 lastSortPos;
    
    public IEnumerator Start()
    {
        // Cached here because GenerateMesh and UpdateMesh call it on every rebuild.
        tangent = ((Tangent)(GetComponent(typeof(Tangent))));
        // Generate runs only after five frames have been yielded.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        // Unlike palms, lastMyPos is not tracked, so moving this object after Generate is not
        // compensated.
        Generate();
        ready = true;
    }

    public void Generate()
    {
        // Read before unparenting, since the parent reference is cleared on the next line.
        UnityEngine.Bounds bounds = transform.parent.renderer.bounds;
        transform.parent = null;
        // With rotation at identity and scale at one, local mesh coordinates equal world offsets
        // from transform.position, which is what palmPos and the billboard math rely on.
        transform.rotation = UnityEngine.Quaternion.identity;
        transform.localScale = new UnityEngine.Vector3(1, 1, 1);
        // Upper bound of samples, as area divided by spread.
        num = ((int)((bounds.size.x * bounds.size.z) / spread));
        UnityEngine.Vector3[] tempPos = new UnityEngine.Vector3[num];
        UnityEngine.Vector2[] tempSI = new UnityEngine.Vector2[num];
        UnityEngine.Vector3 zero = transform.position;
        zero.y = 0;
        int valid = 0;
        float i = bounds.min.x;
        // The grid stops one spread short of the max edges. For a box 300 wide with spread 15 that
        // gives 19 columns, each jittered by up to half a spread either way.
        while ((i < (bounds.max.x - spread)))
        {
            float j = bounds.min.z;
            while ((j < (bounds.max.z - spread)))
            {
                // Rays start at height 260 and reach 255 down, so only ground between y = 5 and y
                // = 260 is found.
                UnityEngine.Vector3 rayPos = new UnityEngine.Vector3((i + UnityEngine.Random.Range(-spread / 2, spread / 2)), 260, (j + UnityEngine.Random.Range(-spread / 2, spread / 2)));
                UnityEngine.RaycastHit hit = default(UnityEngine.RaycastHit);
                // Misses and hits on anything not tagged Island are skipped.
                if (UnityEngine.Physics.Raycast(rayPos, -UnityEngine.Vector3.up, out hit, 255) && hit.collider.gameObject.tag == "Island")
                {
                    // Bushes need flatter ground (normal.y > 0.95) and only below height 60.
                    if ((hit.normal.y > 0.95f))
                    {
                        if ((hit.point.y < 60))
                        {
                            // Stored relative to this object so the mesh can be built in its local
                            // space.
                            tempPos[valid] = (hit.point - transform.position);
                            // The size becomes the quad height, and a third of it becomes the
                            // quad's half-width.
                            float size = UnityEngine.Random.Range(scaleMin, scaleMax);
                            // Six types fill the whole 3×2 atlas.
                            int type = UnityEngine.Random.Range(0, 6);
                            tempSI[valid] = new UnityEngine.Vector2(size, type);
                            valid++;
                        }

                    }

                }

                j = (j + spread);
            }

            i = (i + spread);
        }

        // The grid may accept fewer points than num, so the arrays are trimmed to exactly the
        // valid samples, and palmDist is sized to match for Sort.
        int validCount = valid;
        palmPos = new UnityEngine.Vector3[validCount];
        palmSI = new UnityEngine.Vector2[validCount];
        palmDist = new float[validCount];
        valid = 0;
        while ((valid < validCount))
        {
            palmPos[valid] = tempPos[valid];
            palmSI[valid] = tempSI[valid];
            valid++;
        }

        // Sort reads CameraMovement.t, so a camera must exist when Generate runs.
        Sort();
        GenerateMesh();
    }

    /// <summary>
    /// Uses plain distances instead of squared ones; order is farthest first, same as palms.
    /// </summary>
    private void Sort()
    {
        int count = palmDist.Length;
        // Subtracting transform.position moves the camera into the same frame as palmPos; no
        // rotation is needed because Generate reset it.
        UnityEngine.Vector3 camPos = (CameraMovement.t.position - transform.position);
        int i = 0;
        while ((i < count))
        {
            palmDist[i] = UnityEngine.Vector3.Magnitude((palmPos[i] - camPos));
            i++;
        }

        int j;
        // An exchange sort, O(n²): after pass j, slot j holds the largest remaining distance.
        for (j = 0; j < (count - 1); j++)
        {
            i = (j + 1);
            while ((i < count))
            {
                if ((palmDist[i] > palmDist[j]))
                {
                    // Going through Swap moves all three parallel arrays together.
                    Swap(i, j);
                }

                i++;
            }

        }

    }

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
    }

    public void Update()
    {
        // The 0.15 s timer only restarts after the camera moves over 20 units (squared 400); a
        // move over 100 units since the last sort (squared 10000) re-sorts and rebuilds.
        if (ready && !(time >= UnityEngine.Time.time) && CameraMovement.t)
        {
            // Within 20 units of the last handled camera position nothing happens and time is not
            // advanced, so this test repeats every frame until the camera moves farther.
            if (((CameraMovement.t.position - lastCamPos).sqrMagnitude <= 400))
            {
            }
            else
            {
            time = (UnityEngine.Time.time + 0.15f);
            lastCamPos = CameraMovement.t.position;
            // lastSortPos starts at the origin, so the first qualifying move that is far from it
            // triggers a full rebuild.
            if (!(((CameraMovement.t.position - lastSortPos).sqrMagnitude <= 10000)))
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

    /// <summary>
    /// Four vertices and six indices per bush; index i maps straight to vertex block i*4, so
    /// UpdateMesh relies on the same array order.
    /// </summary>
    private void GenerateMesh()
    {
        UnityEngine.Vector3[] ver = new UnityEngine.Vector3[(palmPos.Length * 4)];
        int[] tris = new int[(palmPos.Length * 6)];
        UnityEngine.Vector2[] uvs = new UnityEngine.Vector2[(palmPos.Length * 4)];
        int i;
        for (i = 0; i < palmPos.Length; i++)
        {
            UnityEngine.Vector3 pos = palmPos[i];
            // pos - lastCamPos + transform.position is the world vector from the camera to the
            // bush. Crossing it with up gives a horizontal vector across the line of sight, so
            // each quad turns about the vertical axis to face the camera.
            UnityEngine.Vector3 rot0 = UnityEngine.Vector3.Cross((pos - lastCamPos + transform.position), UnityEngine.Vector3.up);
            // The half-width is size/3: a size-9 bush gets a quad 6 wide and 9 tall.
            UnityEngine.Vector3 offset0 = ((rot0.normalized * palmSI[i].x) / 3);
            UnityEngine.Vector3 up = new UnityEngine.Vector3(0, 1, 0) * palmSI[i].x;
            int v = (i * 4);
            ver[v] = (pos + offset0);
            ver[(v + 1)] = (pos - offset0);
            ver[(v + 2)] = (pos + offset0 + up);
            ver[(v + 3)] = (pos - offset0 + up);
            int type = ((int)palmSI[i].y);
            float uvx = ((type % 3) / 3f);
            // Type 5 → column 2, row 1, uv origin (0.667, 0.5); each cell is a third wide and half
            // tall.
            float uvy = ((type / 3) * 0.5f);
            uvs[v] = new UnityEngine.Vector2(uvx, uvy);
            uvs[(v + 1)] = new UnityEngine.Vector2((uvx + 0.333f), uvy);
            uvs[(v + 2)] = new UnityEngine.Vector2(uvx, (uvy + 0.5f));
            uvs[(v + 3)] = new UnityEngine.Vector2((uvx + 0.333f), (uvy + 0.5f));
            // The triangles (v, v+3, v+1) and (v, v+2, v+3) split the quad along its diagonal.
            int t = (i * 6);
            tris[t] = v;
            tris[(t + 1)] = v + 3;
            tris[(t + 2)] = v + 1;
            tris[(t + 3)] = v;
            tris[(t + 4)] = v + 2;
            tris[(t + 5)] = v + 3;
        }

        UnityEngine.Mesh mesh = ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
        if (!mesh)
        {
            mesh = new UnityEngine.Mesh();
        }

        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = null;
        // Clear drops the old triangles first, so assigning a vertex array of a different length
        // cannot clash with stale indices.
        mesh.Clear();
        mesh.vertices = ver;
        mesh.triangles = tris;
        mesh.uv = uvs;
        mesh.RecalculateNormals();
        tangent.CreateTangent(mesh);
        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = mesh;
        transform.rotation = UnityEngine.Quaternion.identity;
    }

    /// <summary>
    /// Only moves vertices to face the camera; order and count must match the last GenerateMesh.
    /// </summary>
    private void UpdateMesh()
    {
        UnityEngine.Mesh mesh = ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh;
        if (!mesh)
        {
            mesh = new UnityEngine.Mesh();
        }

        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = null;
        // Mesh.vertices returns a copy, so the edited array must be assigned back below.
        UnityEngine.Vector3[] ver = mesh.vertices;
        int i;
        for (i = 0; i < palmPos.Length; i++)
        {
            UnityEngine.Vector3 pos = palmPos[i];
            UnityEngine.Vector3 rot0 = UnityEngine.Vector3.Cross((pos - lastCamPos + transform.position), UnityEngine.Vector3.up);
            UnityEngine.Vector3 offset0 = ((rot0.normalized * palmSI[i].x) / 3);
            UnityEngine.Vector3 up = new UnityEngine.Vector3(0, 1, 0) * palmSI[i].x;
            int v = (i * 4);
            ver[v] = (pos + offset0);
            ver[(v + 1)] = (pos - offset0);
            ver[(v + 2)] = (pos + offset0 + up);
            ver[(v + 3)] = (pos - offset0 + up);
        }

        mesh.vertices = ver;
        // Normals change as the quads turn, so they and the tangents are rebuilt; the UVs and
        // triangles stay as GenerateMesh left them.
        mesh.RecalculateNormals();
        tangent.CreateTangent(mesh);
        ((UnityEngine.MeshFilter)GetComponent(typeof(UnityEngine.MeshFilter))).mesh = mesh;
    }
}
