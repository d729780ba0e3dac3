// Stand-in for the NorleZo chart and data libraries (NorleZo.UGS.*, NorleZo.Fundamentals.*,
// NorleZo.Hdf.SDK): vectors, data sources, curves and diagrams. Curves and settings are held so
// that a cloned chart can be filled; nothing is drawn. The natural string order is real.
using System;
using System.Collections.Generic;
using System.Linq;
using NorleZo.Fundamentals.Attributes;
using NorleZo.Fundamentals.CoordinateSystem;
using NorleZo.Fundamentals.Data;
using NorleZo.Fundamentals.Graphics;
using NorleZo.Fundamentals.Representation;
using NorleZo.Hdf.SDK;
using NorleZo.UGS.Datasources;

namespace NorleZo.Hdf.SDK
{
    public struct ComplexFloat
    {
        public ComplexFloat(float real, float imag)
        {
            this.Real = real;
            this.Imag = imag;
        }

        public float Real { get; }

        public float Imag { get; }
    }

    public static class ComplexFloatExtensions
    {
        public static float[] Magnitude(this ComplexFloat[] values) => values.Select(v => (float)Math.Sqrt(v.Real * v.Real + v.Imag * v.Imag)).ToArray();
    }
}

namespace NorleZo.Fundamentals.Attributes
{
    public enum DataKind
    {
        undefFunction
    }

    /// <summary>
    /// Named attributes of a vector.
    /// </summary>
    public class AttributeStorage : Dictionary<string, object>
    {
    }
}

namespace NorleZo.Fundamentals.CoordinateSystem
{
    public enum Scaling
    {
        linear,
        dB
    }

    /// <summary>
    /// An abscissa of equal steps.
    /// </summary>
    public class EquidistantAbscissa
    {
    }
}

namespace NorleZo.Fundamentals.Data
{
    /// <summary>
    /// Start and step of a vector's abscissa.
    /// </summary>
    public class VectorConfig
    {
        public VectorConfig(double start, double delta)
        {
            this.Start = start;
            this.Delta = delta;
        }

        public double Start { get; }

        public double Delta { get; }
    }

    public class PhysicalVectorComplex
    {
        public PhysicalVectorComplex(VectorConfig config, ComplexFloat[] data, AttributeStorage attributeStorage)
        {
            this.Config = config;
            this.Data = data;
            this.AttributeStorage = attributeStorage;
        }

        public VectorConfig Config { get; }

        public ComplexFloat[] Data { get; }

        public AttributeStorage AttributeStorage { get; }
    }

    public class PhysicalVectorReal
    {
        public PhysicalVectorReal(VectorConfig config, float[] data, AttributeStorage attributeStorage)
        {
            this.Config = config;
            this.Data = data;
            this.AttributeStorage = attributeStorage;
        }

        public VectorConfig Config { get; }

        public float[] Data { get; }

        public AttributeStorage AttributeStorage { get; }
    }
}

namespace NorleZo.Fundamentals.Graphics
{
    public class LineStyle
    {
    }

    public class LineStylePair
    {
        public LineStyle RealLineStyle { get; } = new LineStyle();

        public LineStyle ImagLineStyle { get; } = new LineStyle();
    }
}

namespace NorleZo.Fundamentals.Representation
{
    public class AxisPreset
    {
        public AxisPreset(string minimum, string maximum, Scaling scaling)
        {
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.Scaling = scaling;
        }

        public string Minimum { get; }

        public string Maximum { get; }

        public Scaling Scaling { get; }
    }

    public class RepresentationPreset2D
    {
        public RepresentationPreset2D(AxisPreset xAxis, AxisPreset yAxis)
        {
            this.XAxis = xAxis;
            this.YAxis = yAxis;
        }

        public AxisPreset XAxis { get; }

        public AxisPreset YAxis { get; }
    }

    public class RepresentationSettings
    {
        public RepresentationPreset2D ToRepresentationPreset2D() => new RepresentationPreset2D(new AxisPreset("Min", "Max", Scaling.linear), new AxisPreset("Min", "Max", Scaling.linear));
    }

    public static class RepresentationHelper
    {
        public static Dictionary<DataKind, RepresentationSettings> DataKindToRepsettings { get; } = new Dictionary<DataKind, RepresentationSettings>
        {
            [DataKind.undefFunction] = new RepresentationSettings()
        };
    }
}

namespace NorleZo.Fundamentals.Strings
{
    /// <summary>
    /// Orders strings with their digit runs compared as numbers, so "Ch2" comes before "Ch10".
    /// </summary>
    public class NaturalStringComparer : IComparer<string>
    {
        public static NaturalStringComparer Default { get; } = new NaturalStringComparer();

        public int Compare(string x, string y)
        {
            int i = 0, j = 0;
            while (x != null && y != null && i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i]))
                    {
                        i++;
                    }

                    while (j < y.Length && char.IsDigit(y[j]))
                    {
                        j++;
                    }

                    var numberX = x.Substring(startX, i - startX).TrimStart('0');
                    var numberY = y.Substring(startY, j - startY).TrimStart('0');
                    var result = numberX.Length != numberY.Length ? numberX.Length.CompareTo(numberY.Length) : string.CompareOrdinal(numberX, numberY);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    var result = x[i].CompareTo(y[j]);
                    if (result != 0)
                    {
                        return result;
                    }

                    i++;
                    j++;
                }
            }

            return string.CompareOrdinal(x?.Substring(Math.Min(i, x.Length)), y?.Substring(Math.Min(j, y.Length)));
        }
    }
}

namespace NorleZo.UGS.Datasources
{
    public class ComplexFloatVectorSource<TAbscissa>
    {
        public ComplexFloatVectorSource(PhysicalVectorComplex vector, string name)
            : this(name, vector, name)
        {
        }

        public ComplexFloatVectorSource(string identifier, PhysicalVectorComplex vector, string name)
        {
            this.Identifier = identifier;
            this.Vector = vector;
            this.Name = name;
        }

        public string Identifier { get; }

        public PhysicalVectorComplex Vector { get; }

        public string Name { get; }
    }

    public class RealFloatVectorSource<TAbscissa>
    {
        public RealFloatVectorSource(PhysicalVectorReal vector, string name)
        {
            this.Vector = vector;
            this.Name = name;
        }

        public PhysicalVectorReal Vector { get; }

        public string Name { get; }
    }
}

namespace NorleZo.UGS
{
    public enum ComplexRepresentation
    {
        Real,
        Imag,
        Phase,
        Magnitude,
        Decibel,
        Loudness
    }

    public class ComplexRepresentationState
    {
        public ComplexRepresentation ComplexRepresentation { get; set; } = ComplexRepresentation.Magnitude;
    }

    /// <summary>
    /// Keeps the line styles of curves as they are added.
    /// </summary>
    public class CachedRollingLineStylesBehavior
    {
    }

    /// <summary>
    /// The settings of a chart that another chart can take over.
    /// </summary>
    public class ChartSettings
    {
        public ChartSettings(ComplexRepresentation complexRepresentation)
        {
            this.ComplexRepresentation = complexRepresentation;
        }

        public ComplexRepresentation ComplexRepresentation { get; }
    }

    public class CurvePart
    {
        public RepresentationPreset2D RepresentationPreset { get; private set; }

        public void SetRepresentationPresets(RepresentationPreset2D preset) => this.RepresentationPreset = preset;
    }

    public class ComplexCurve
    {
        public ComplexCurve(ComplexFloatVectorSource<EquidistantAbscissa> source)
        {
            this.Source = source;
        }

        public ComplexFloatVectorSource<EquidistantAbscissa> Source { get; }

        public string Name { get; private set; }

        public CurvePart Real { get; } = new CurvePart();

        public CurvePart Imag { get; } = new CurvePart();

        public CurvePart Magnitue { get; } = new CurvePart();

        public LineStyle RealLineStyle { get; private set; }

        public LineStyle ImagLineStyle { get; private set; }

        public void SetName(string name) => this.Name = name;

        public void SetStyle(LineStyle realLineStyle, LineStyle imagLineStyle)
        {
            this.RealLineStyle = realLineStyle;
            this.ImagLineStyle = imagLineStyle;
        }
    }

    public class ComplexCurveCollection : List<ComplexCurve>
    {
        public ComplexRepresentationState RepresentationState { get; } = new ComplexRepresentationState();

        public T TryGetBehaviorState<T>() where T : class => this.RepresentationState as T;
    }

    public class Curves2D
    {
        public ComplexCurveCollection ComplexCurves { get; } = new ComplexCurveCollection();

        public List<LineStylePair> LineStyleMap { get; } = new List<LineStylePair> { new LineStylePair(), new LineStylePair(), new LineStylePair() };
    }

    public abstract class Chart
    {
        /// <summary>
        /// The lock under which curves are changed.
        /// </summary>
        public static object SyncRoot { get; } = new object();
    }

    public class Diagram2D : Chart
    {
        public Curves2D Curves { get; } = new Curves2D();

        public List<object> Behaviors { get; } = new List<object> { new CachedRollingLineStylesBehavior() };

        public bool TryRemoveBehavior<T>() => this.Behaviors.RemoveAll(b => b is T) > 0;

        public ChartSettings GetSettings() => new ChartSettings(this.Curves.ComplexCurves.RepresentationState.ComplexRepresentation);

        public void ApplySettings(ChartSettings settings) => this.Curves.ComplexCurves.RepresentationState.ComplexRepresentation = settings.ComplexRepresentation;
    }

    public class Diagram2DTemplate
    {
        public static Diagram2DTemplate Default { get; } = new Diagram2DTemplate();

        public Curves2D Curves { get; } = new Curves2D();
    }

    public abstract class ColorBandCurve
    {
        public string Name { get; set; }

        public RepresentationPreset2D RepresentationPreset { get; private set; }

        public void SetRepresentationPresets(RepresentationPreset2D preset) => this.RepresentationPreset = preset;
    }

    public class SimpleColorBandCurve : ColorBandCurve
    {
        public SimpleColorBandCurve(RealFloatVectorSource<EquidistantAbscissa> source)
        {
            this.Source = source;
        }

        public RealFloatVectorSource<EquidistantAbscissa> Source { get; }
    }

    public class DiagramCB : Chart
    {
        private ChartSettings settings = new ChartSettings(ComplexRepresentation.Magnitude);

        public List<ColorBandCurve> Curves { get; } = new List<ColorBandCurve>();

        public ChartSettings GetSettings() => this.settings;

        public void ApplySettings(ChartSettings chartSettings) => this.settings = chartSettings;
    }
}
