/*
 * Draws a strip of rows quads beside the curved track on one side and bends it each frame,
 * textured from a 4x4 atlas. Start copies the field's materials, fills the UV table and the
 * per-row texture map for the level, then builds a flat mesh. Update moves the parent by the
 * scroll remainder, and CurveMesh bends every row along BezierCurve's centre line before the
 * vertices and UVs are pushed to the mesh. ShiftMap moves row textures down one row. The fields
 * rows, scroll and map are static, so all instances share them.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class SceneBlockRenderer : MonoBehaviour {

    /// <summary>
    /// side multiplies every x offset, so RIGHT and LEFT build mirror-image strips on either side
    /// of the centre.
    /// </summary>
    public const int LEFT = -1, RIGHT = 1;

    public int side;

    public static float tile_width = 5f;
    /// <summary>
    /// Depth of one row along z; the strip is rows * tile_height long, e.g. 10 rows give 30 units.
    /// </summary>
    public static float tile_height = 3;
    public Material[] stageMaterial;

    private MeshFilter mesh_filter = null;
    private MeshRenderer mesh_renderer = null;
    private Mesh mesh = null;

    private Vector3[] vertices;
    private int[] triangles;
    private Vector3[] normals;
    private Vector2[] uv;

    private bool invalid = false;

    public static int rows;
    public static float scroll = 0;

    private int total_textures = 16;
    public int texLimit = 6;
    private float tex_ScaleX = 0.25f;
    private float tex_ScaleY = 0.25f;
    /// <summary>
    /// Four UV corners per atlas cell; cell n starts at index n * 4.
    /// </summary>
    private Vector2[] texData;

    public static int TEX_GRASS01 = 1;
    public static int TEX_GRASS01_SCENE = 2;
    public static int TEX_FARM01_SCENE = 2;
    public static int TEX_DIRT01_SCENE = 2;
    public static int TEX_SNOW01_SCENE = 2;

    public static int TEX_DIRT01 = 3;
    public static int TEX_DIRT02 = 4;
    public static int TEX_FARM01 = 5;
    private static int[] map;

    private int currentTexture = TEX_GRASS01_SCENE;
    public static int TEX_PITFALL;

    // Use this for initialization
    void Start() {
        // rows must be read before BuildMesh, because every array it allocates is sized from it.
        rows = FieldRenderer.rows;

        FieldRenderer fieldRenderer = GameObject.Find("RunzeeMesh").GetComponent<FieldRenderer>();

        // BuildMesh indexes this array by DataController.CurrentLevel, so it needs at least
        // CurrentLevel + 1 entries.
        stageMaterial = new Material[fieldRenderer.stageMaterial.Length];
        for (int c = 0; c < stageMaterial.Length; c++) {
            stageMaterial[c] = fieldRenderer.stageMaterial[c];
        }

        // texData must exist before BuildMesh, which reads it for every row's UVs.
        BuildTextureData();

        // Any level outside 1 to 4 keeps the field's initial texture.
        switch (DataController.CurrentLevel) {
            case 1://Grass
                currentTexture = TEX_GRASS01_SCENE;
                break;
            case 2://Farm
                currentTexture = TEX_FARM01_SCENE;
                break;
            case 3://Dirt
                currentTexture = TEX_DIRT01_SCENE;
                break;
            case 4://Snow
                currentTexture = TEX_SNOW01_SCENE;
                break;
        }

        // map is static, so the latest instance to run Start replaces the array for all of them.
        map = new int[rows];
        for (int ii = 0; ii < rows; ii++) {
            map[ii] = currentTexture;
        }
        BuildMesh();
    }

    void Update() {
        // Only the part of scroll below one tile (3 units) is applied, e.g. scroll 7.5 gives z
        // 1.5; C# keeps the sign, so negative scroll gives negative z.
        Vector3 position = gameObject.transform.parent.position;
        position.z = scroll % 3;
        gameObject.transform.parent.position = position;
        invalid = true;
        if (invalid) { Refresh(); }
    }

    /// <summary>
    /// Only vertices and UVs are re-sent; triangles and normals keep the values set in BuildMesh.
    /// </summary>
    void Refresh() {
        CurveMesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
    }

    /// <summary>
    /// Changes only the uv array; the mesh shows the new texture at the next Refresh. Example:
    /// texture 3 copies texData[12..15] into row z's four corners.
    /// </summary>
    public void SetTileTexture(int z, int texture) {
        texture *= 4;

        int vi = z * 4;
        uv[vi] = texData[texture];
        uv[vi + 1] = texData[texture + 1];
        uv[vi + 2] = texData[texture + 2];
        uv[vi + 3] = texData[texture + 3];

        invalid = true;
    }

    /// <summary>
    /// z must lie in 0..rows-1.
    /// </summary>
    public static int GetMapTile(int z) {
        return map[z];
    }

    public void ShiftMap() {
        // Running from the last row upward lets each row copy its predecessor before that one is
        // overwritten; row 0 keeps its value.
        for (int x = rows - 1; x > 0; x--) {
            map[x] = map[x - 1];
            SetTileTexture(x, map[x]);
        }
    }

    void CurveMesh() {
        float lenght = tile_height * rows;
        // Splits the curve parameter into rows + 1 steps, one per row edge.
        float increment = 1.0f / (rows + 1);
        // Fraction of the strip scrolled within the current tile, e.g. rows 10 and scroll 4.5 give
        // -1/30 * 1.5 = -0.05.
        float tilePosition = -1f / lenght * Mathf.Abs(scroll % 3);
        for (int i = 0; i < rows; i++) {
            int vi = i * 4;

            float extrude = 8f;
            float Y = extrude * Mathf.Cos(Time.time / 4);

            float vc, vd;
            vc = vd = 0;

            if (i > (rows - 5)) {
                if (Y > 0) {
                    if (vc > 0) { vc = 0; }
                    if (vd > 0) { vd = 0; }
                } else {
                    if (vc < 0) { vc = 0; }
                    if (vd < 0) { vd = 0; }
                }
            }

            float sc, sd;
            sc = sd = 0;

            // Rows are sampled from parameter 1 downward, shifted by the scroll fraction and by
            // four steps back along the curve.
            float t1 = 1.0f - (increment * i); //current tile
            float t2 = 1.0f - (increment * (i + 1)); //next tile

            Vector3 c = BezierCurve.GetPointCenter(t1 + tilePosition - increment * 4);
            Vector3 d = BezierCurve.GetPointCenter(t2 + tilePosition - increment * 4);

            // Cosine of the centre point's angle from the z axis: 1 when x is 0, smaller as the
            // point swings sideways, which narrows the quad.
            sc = 1f * Mathf.Cos(Mathf.Atan2(c.x, c.z));
            sd = 1f * Mathf.Cos(Mathf.Atan2(d.x, d.z));

            float X1, X2;

            X1 = ((c.x));
            X2 = ((d.x));

            // Each edge sits 6 * sc from the curve on this side, with the quad 6 * sc wide.
            // Example: sc 1, side 1, X1 0 give x 3 and x1 9.
            float x = X1 + sc * 6 * side - sc * 3;
            float x1 = X1 + sc * 6 * side + sc * 3;
            float x2 = X2 + sd * 6 * side - sd * 3;
            float x3 = X2 + sd * 6 * side + sd * 3;

            vertices[vi].x = x;
            vertices[vi].y = vc;
            // Row i runs from lenght - i * tile_height to one tile nearer.
            vertices[vi].z = (lenght) - (i * tile_height);

            vertices[vi + 1].x = x1;
            vertices[vi + 1].y = vc;
            vertices[vi + 1].z = (lenght) - (i * tile_height);

            vertices[vi + 2].x = x2;
            vertices[vi + 2].y = vd;
            vertices[vi + 2].z = (lenght) - ((i + 1) * tile_height);

            vertices[vi + 3].x = x3;
            vertices[vi + 3].y = vd;
            vertices[vi + 3].z = (lenght) - ((i + 1) * tile_height);

        }
    }

    void BuildTextureData() {
        // Atlas is a 4x4 grid of 0.25 cells; the 1/2048 inset stops sampling from spilling into
        // neighbouring cells. Example: cell (row 0, col 1) spans u 0.2505..0.4995.
        texData = new Vector2[total_textures * 4];
        float offset = 1f / 2048f;
        for (int row = 0; row < 4; row++) {
            for (int col = 0; col < 4; col++) {
                // Cell number row * 4 + col, so texture 5 is row 1, column 1.
                int texIndex = (row * 4 + col) * 4;
                // Corners go low u/low v, high u/low v, low u/high v, high u/high v, matching
                // vertex order vi..vi+3.
                texData[texIndex] = new Vector2(col * tex_ScaleX + offset, row * tex_ScaleY + offset);
                texData[texIndex + 1] = new Vector2(col * tex_ScaleX + tex_ScaleX - offset, row * tex_ScaleY + offset);
                texData[texIndex + 2] = new Vector2(col * tex_ScaleX + offset, row * tex_ScaleY + tex_ScaleY - offset);
                texData[texIndex + 3] = new Vector2(col * tex_ScaleX + tex_ScaleX - offset, row * tex_ScaleY + tex_ScaleY - offset);
            }
        }
    }

    void BuildMesh() {
        int quads = rows * 6;
        vertices = new Vector3[quads];
        normals = new Vector3[quads];
        uv = new Vector2[quads];

        float lenght = tile_height * rows;

        for (int i = 0; i < rows; i++) {
            int vi = i * 4;

            float z = 0;
            // Flat start shape at y 0 from x 8 * side to 3 * side; vi and vi+1 sit at the row's
            // far z, vi+2 and vi+3 one tile nearer.
            vertices[vi + 0] = new Vector3(8f * side, z, (lenght) - (i * tile_height));
            vertices[vi + 1] = new Vector3(3f * side, z, (lenght) - (i * tile_height));
            vertices[vi + 2] = new Vector3(8f * side, z, (lenght) - ((i + 1) * tile_height));
            vertices[vi + 3] = new Vector3(3f * side, z, (lenght) - ((i + 1) * tile_height));

            normals[vi] = Vector3.up;
            normals[vi + 1] = Vector3.up;
            normals[vi + 2] = Vector3.up;
            normals[vi + 3] = Vector3.up;
        }

        for (int i = 0; i < rows; i++) {
            int vi = i * 4;

            //del TOP al BOTTOM
            uv[vi] = texData[currentTexture * 4];
            uv[vi + 1] = texData[currentTexture * 4 + 1];
            uv[vi + 2] = texData[currentTexture * 4 + 2];
            uv[vi + 3] = texData[currentTexture * 4 + 3];
        }
        triangles = new int[rows * 6];

        for (int i = 0; i < rows; i++) {
            int ti = i * 6, vi = i * 4;

            // Two triangles per row, (0,1,3) and (3,2,0), sharing the vi to vi+3 diagonal.
            triangles[0 + ti] = vi + 0;
            triangles[1 + ti] = vi + 1;
            triangles[2 + ti] = vi + 3;
            triangles[3 + ti] = vi + 3;
            triangles[4 + ti] = vi + 2;
            triangles[5 + ti] = vi + 0;
        }

        mesh_filter = GetComponent<MeshFilter>();
        mesh_renderer = GetComponent<MeshRenderer>();

        // An existing mesh is reused, so calling BuildMesh again keeps the same object on the
        // filter.
        if (mesh == null) { mesh = new Mesh(); }
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.normals = normals;
        mesh.uv = uv;

        mesh_filter.mesh = mesh;
        // The level number is used directly as the index, so level 1 takes element 1.
        mesh_renderer.material = stageMaterial[DataController.CurrentLevel];
    }
}
