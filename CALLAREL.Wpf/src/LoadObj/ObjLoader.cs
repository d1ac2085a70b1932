using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace LoadObj
{
    /// <summary>
    /// Reads a Wavefront .obj model embedded in this assembly: one mesh per object or group ("o"
    /// or "g"), with the material its faces use ("usemtl"). Faces are split into triangles.
    /// </summary>
    public class ObjLoader
    {
        public List<MeshGeometry3D> Meshes { get; } = new List<MeshGeometry3D>();

        public List<string> MeshNames { get; } = new List<string>();

        /// <summary>
        /// The material of each mesh, by the index of the mesh.
        /// </summary>
        public List<string> MaterialNames { get; } = new List<string>();

        /// <summary>
        /// The materials of a material library; the embedded models use none.
        /// </summary>
        public Dictionary<string, ObjMaterial> MtlMaterials { get; } = new Dictionary<string, ObjMaterial>();

        public ObjLoader(string resourceName)
        {
            var vertices = new List<Point3D>();
            Dictionary<int, int> meshIndices = null;
            MeshGeometry3D mesh = null;
            string name = string.Empty, material = string.Empty;
            using var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
            for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;
                switch (parts[0])
                {
                    case "v":
                        vertices.Add(new Point3D(Parse(parts[1]), Parse(parts[2]), Parse(parts[3])));
                        break;
                    case "o":
                    case "g":
                        name = parts.Length > 1 ? parts[1] : string.Empty;
                        mesh = null;
                        break;
                    case "usemtl":
                        material = parts[1];
                        mesh = null;
                        break;
                    case "f":
                        if (mesh == null)
                        {
                            mesh = new MeshGeometry3D();
                            meshIndices = new Dictionary<int, int>();
                            Meshes.Add(mesh);
                            MeshNames.Add(name);
                            MaterialNames.Add(material);
                        }
                        var face = parts.Skip(1).Select(p => MeshIndex(mesh, meshIndices, vertices, int.Parse(p.Split('/')[0]))).ToList();
                        for (int i = 1; i < face.Count - 1; i++)
                        {
                            mesh.TriangleIndices.Add(face[0]);
                            mesh.TriangleIndices.Add(face[i]);
                            mesh.TriangleIndices.Add(face[i + 1]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Scales all meshes alike and moves them so that the model fills the box at its centre.
        /// </summary>
        public void FitToBox(Rect3D box)
        {
            var points = Meshes.SelectMany(m => m.Positions).ToList();
            if (!points.Any()) return;
            var bounds = new Rect3D(points[0], new Size3D());
            points.ForEach(p => bounds.Union(p));
            var scale = new[] { box.SizeX / bounds.SizeX, box.SizeY / bounds.SizeY, box.SizeZ / bounds.SizeZ }.Where(s => !double.IsInfinity(s)).DefaultIfEmpty(1).Min();
            var center = new Point3D(bounds.X + bounds.SizeX / 2, bounds.Y + bounds.SizeY / 2, bounds.Z + bounds.SizeZ / 2);
            var boxCenter = new Point3D(box.X + box.SizeX / 2, box.Y + box.SizeY / 2, box.Z + box.SizeZ / 2);
            foreach (var mesh in Meshes)
            {
                for (int i = 0; i < mesh.Positions.Count; i++)
                    mesh.Positions[i] = boxCenter + (mesh.Positions[i] - center) * scale;
            }
        }

        private static double Parse(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// The mesh's index of an obj vertex (1-based, or negative from the last read), added on
        /// first use.
        /// </summary>
        private static int MeshIndex(MeshGeometry3D mesh, Dictionary<int, int> meshIndices, List<Point3D> vertices, int objIndex)
        {
            var vertex = objIndex < 0 ? vertices.Count + objIndex : objIndex - 1;
            if (!meshIndices.TryGetValue(vertex, out var index))
            {
                index = mesh.Positions.Count;
                mesh.Positions.Add(vertices[vertex]);
                meshIndices.Add(vertex, index);
            }
            return index;
        }
    }

    public static class MeshExtensions
    {
        /// <summary>
        /// A model of the mesh in the material, seen from both sides.
        /// </summary>
        public static GeometryModel3D MakeModel(this MeshGeometry3D mesh, Material material)
            => new GeometryModel3D(mesh, material) { BackMaterial = material };
    }
}
