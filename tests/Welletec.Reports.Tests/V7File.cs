using System.Text;
using OpenMcdf;

namespace Welletec.Reports.Tests;

/// <summary>Writes a small template in the V7 (compound file) form: one page holding one line.</summary>
internal static class V7File
{
    public static byte[] Create(string name)
    {
        using var buffer = new MemoryStream();
        using (var root = RootStorage.Create(buffer, OpenMcdf.Version.V3, StorageModeFlags.LeaveOpen))
        {
            Write(root, "inherited", w => w.Write(0));
            Write(root, "doc_data", w =>
            {
                w.Write(27);                 // version
                w.Write((ushort)0);          // operational
                Str(w, ""); Str(w, "");      // build scripts
                Str(w, "");                  // parameters
                Str(w, "A1"); Str(w, name); Str(w, "T");
                Str(w, "GOST"); Str(w, "1");  // standard, form
                Str(w, "");                  // external id
                w.Write((ushort)1);          // expand types
            });
            var page = root.CreateStorage("page_1");
            Write(page, "page_data", w =>
            {
                w.Write(210); w.Write(297);
                Str(w, ""); w.Write(0); Str(w, ""); Str(w, ""); Str(w, ""); Str(w, "");
                w.Write(0); w.Write(0);
                w.Write(0);                  // areas
                w.Write(0);                  // custom data
                Str(w, ""); w.Write((ushort)0); Str(w, ""); Str(w, "");
            });
            Write(page, "items_data", w =>
            {
                w.Write(1);                  // one item
                w.Write(1);                  // line
                w.Write(0u);
                w.Write(1);
                w.Write(Guid.NewGuid().ToByteArray());
                w.Write(20.0); w.Write(200.0);
                w.Write(0); w.Write(0); w.Write(1f);
                Str(w, ""); Str(w, "");
                w.Write((ushort)1);          // no builder data
                Str(w, "border");
                w.Write((ushort)0);
                w.Write(190.0); w.Write(200.0);
                w.Write(0); w.Write(0);
            });
        }
        return buffer.ToArray();
    }

    private static void Str(BinaryWriter writer, string value)
    {
        var bytes = Encoding.Unicode.GetBytes(value);
        writer.Write(bytes.Length);
        writer.Write(bytes);
    }

    private static void Write(Storage storage, string name, Action<BinaryWriter> write)
    {
        using var data = new MemoryStream();
        using (var writer = new BinaryWriter(data, Encoding.Unicode, true))
            write(writer);
        using var stream = storage.CreateStream(name);
        stream.Write(data.ToArray());
    }
}
