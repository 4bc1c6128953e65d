// Stand-in for the Unity engine: renderers and particle systems that keep what is set on them.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public LightProbeUsage lightProbeUsage { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public Color startColor { get; set; }
        public Color endColor { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        private float m_Duration = 5f;
        private MinMaxGradient m_StartColor = Color.white;
        private MinMaxCurve m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotation = 0f, m_GravityModifier = 0f;
        private bool m_EmissionEnabled = true;
        private MinMaxCurve m_RateOverTime = 10f;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>A view of its system: setting a member changes the system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.m_Duration; } }
            public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
            public MinMaxCurve startSpeed { get { return system.m_StartSpeed; } set { system.m_StartSpeed = value; } }
            public MinMaxCurve startSize { get { return system.m_StartSize; } set { system.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return system.m_StartRotation; } set { system.m_StartRotation = value; } }
            public MinMaxCurve gravityModifier { get { return system.m_GravityModifier; } set { system.m_GravityModifier = value; } }
        }

        /// <summary>A view of its system: setting a member changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.m_EmissionEnabled; } set { system.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return system.m_RateOverTime; } set { system.m_RateOverTime = value; } }
        }

        /// <summary>A constant value (the only mode kept here); constantMin is the low end of a two-constant range.</summary>
        public struct MinMaxCurve
        {
            private float m_ConstantMin, m_ConstantMax;

            public MinMaxCurve(float constant) { m_ConstantMin = 0f; m_ConstantMax = constant; }

            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMin { get { return m_ConstantMin; } }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            private Color m_Color;

            public MinMaxGradient(Color color) { m_Color = color; }

            public Color color { get { return m_Color; } set { m_Color = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Particle
        {
            private float m_RemainingLifetime;

            public float remainingLifetime { get { return m_RemainingLifetime; } set { m_RemainingLifetime = value; } }
        }
    }

    /// <summary>Keeps the text set on it.</summary>
    public class TextEditor
    {
        public string text { get; set; }
    }
}
