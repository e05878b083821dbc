// Stand-in for the part of UnityEngine.Rendering that the post-processing stand-in uses: a CommandBuffer
// that records its commands (nothing is drawn) and RenderTargetIdentifier, the name of a render target.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Rendering.PostProcessing;

namespace UnityEngine.Rendering
{
    public enum BuiltinRenderTextureType
    {
        None = 0,
        CurrentActive = 1,
        CameraTarget = 2
    }

    public struct RenderTargetIdentifier
    {
        private readonly BuiltinRenderTextureType type;
        private readonly int nameID;
        private readonly Texture texture;

        public RenderTargetIdentifier(BuiltinRenderTextureType type)
        {
            this.type = type;
            nameID = 0;
            texture = null;
        }

        public RenderTargetIdentifier(int nameID)
        {
            type = BuiltinRenderTextureType.None;
            this.nameID = nameID;
            texture = null;
        }

        public RenderTargetIdentifier(Texture tex)
        {
            type = BuiltinRenderTextureType.None;
            nameID = 0;
            texture = tex;
        }

        public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) => new RenderTargetIdentifier(type);

        public static implicit operator RenderTargetIdentifier(int nameID) => new RenderTargetIdentifier(nameID);

        public static implicit operator RenderTargetIdentifier(Texture tex) => new RenderTargetIdentifier(tex);

        public override string ToString()
        {
            if (!ReferenceEquals(texture, null)) return $"{(texture.name.Length > 0 ? texture.name : texture.GetType().Name)} {texture.width}x{texture.height}";
            return type != BuiltinRenderTextureType.None ? type.ToString() : Shader.PropertyName(nameID);
        }
    }

    /// <summary>
    /// Unlike Unity's CommandBuffer, which queues GPU work for later execution, this one only
    /// appends to commands; its Blit takes a property sheet rather than a material and is internal.
    /// </summary>
    public class CommandBuffer
    {
        /// <summary>One recorded command: a blit with its shader, pass and the values of its property sheet at
        /// the time of the call, or a temporary render target got or released.</summary>
        internal sealed class Command
        {
            internal string Kind;
            internal RenderTargetIdentifier Source;
            internal RenderTargetIdentifier Destination;
            internal string Shader;
            internal int Pass;
            internal Dictionary<string, object> Properties;
            internal string Detail;

            public override string ToString()
            {
                if (Kind != "Blit") return $"{Kind} {Destination}{Detail}";
                var values = string.Join(", ", Properties.Select(p => $"{p.Key} {PostProcessFrame.Format(p.Value)}"));
                return $"Blit {Source} -> {Destination} shader {Shader} pass {Pass}" + (values.Length > 0 ? $" ({values})" : "");
            }
        }

        internal readonly List<Command> commands = new List<Command>();

        internal void Blit(RenderTargetIdentifier source, RenderTargetIdentifier destination, PropertySheet sheet, int pass)
        {
            commands.Add(new Command
            {
                Kind = "Blit", Source = source, Destination = destination, Shader = sheet.shader.name, Pass = pass,
                Properties = PostProcessFrame.Values(sheet.properties)
            });
        }

        /// <summary>
        /// Unity offers several overloads with optional arguments; this stub has only the full form
        /// and allocates nothing.
        /// </summary>
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format,
            RenderTextureReadWrite readWrite)
        {
            commands.Add(new Command
            {
                Kind = "GetTemporaryRT", Destination = nameID,
                Detail = string.Format(CultureInfo.InvariantCulture, " {0}x{1} depth {2} {3} {4} {5}", width, height, depthBuffer, format, readWrite, filter)
            });
        }

        public void ReleaseTemporaryRT(int nameID)
        {
            commands.Add(new Command { Kind = "ReleaseTemporaryRT", Destination = nameID });
        }
    }
}
