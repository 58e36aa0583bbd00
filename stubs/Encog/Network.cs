// Stand-in for the Encog machine-learning library: a feed-forward network built from an Encog architecture
// string ("12:B->SIGMOID->15:B->SIGMOID->9"), weights set in Encog's flat order, and Compute.
using System;
using System.Collections.Generic;

namespace Encog.ML
{
    public interface IMLMethod { }

    public interface IMLEncodable
    {
        void DecodeFromArray(double[] encoded);
    }
}

namespace Encog.ML.Data
{
    public interface IMLData
    {
        double[] Data { get; }
    }
}

namespace Encog.ML.Data.Basic
{
    public class BasicMLData : IMLData
    {
        public BasicMLData(double[] data, bool copy) { Data = copy ? (double[])data.Clone() : data; }
        public double[] Data { get; private set; }
    }
}

namespace Encog.ML.Factory
{
    public class MLMethodFactory
    {
        /// <summary>Builds a "feedforward" network from its architecture: layers joined by "->", each "N" or
        /// "N:B" (with a bias neuron), with an activation name between two layers.</summary>
        public IMLMethod Create(string methodType, string architecture, int input, int output)
        {
            // Encog's factory also builds other method types; this one builds only feedforward
            // networks and throws for the rest.
            if (methodType != "feedforward") throw new ArgumentException("Unknown method type " + methodType);
            List<int> counts = new List<int>();
            List<bool> biases = new List<bool>();
            foreach (string part in architecture.Split(new[] { "->" }, StringSplitOptions.None))
            {
                string p = part.Trim();
                // Parts that are not counts are skipped, so a "?" layer, which Encog sizes from
                // input or output, is dropped; both counts go unused.
                if (p.Length == 0 || !char.IsDigit(p[0])) continue;
                string[] spec = p.Split(':');
                counts.Add(int.Parse(spec[0]));
                biases.Add(spec.Length > 1 && spec[1].Trim() == "B");
            }
            return new Neural.Networks.BasicNetwork(counts.ToArray(), biases.ToArray());
        }
    }
}

namespace Encog.Neural.Networks
{
    public class BasicNetwork : ML.IMLMethod, ML.IMLEncodable
    {
        readonly int[] counts;
        readonly bool[] biases;
        readonly double[][,] weights;

        internal BasicNetwork(int[] counts, bool[] biases)
        {
            this.counts = counts;
            this.biases = biases;
            weights = new double[counts.Length][,];
            for (int l = 1; l < counts.Length; l++) weights[l] = new double[counts[l], Sources(l)];
        }

        int Sources(int layer) { return counts[layer - 1] + (biases[layer - 1] ? 1 : 0); }

        /// <summary>Weights into the output layer first, then each layer before it; one row per target
        /// neuron, over the source neurons and then the bias.</summary>
        public void DecodeFromArray(double[] encoded)
        {
            int total = 0;
            for (int l = 1; l < counts.Length; l++) total += counts[l] * Sources(l);
            if (encoded.Length != total)
                throw new ArgumentException("Expected " + total + " weights, got " + encoded.Length);
            int k = 0;
            for (int l = counts.Length - 1; l >= 1; l--)
                for (int j = 0; j < counts[l]; j++)
                    for (int i = 0; i < Sources(l); i++)
                        weights[l][j, i] = encoded[k++];
        }

        public void Compute(double[] input, double[] output)
        {
            double[] values = new double[counts[0]];
            Array.Copy(input, values, counts[0]);
            for (int l = 1; l < counts.Length; l++)
            {
                double[] next = new double[counts[l]];
                for (int j = 0; j < counts[l]; j++)
                {
                    double sum = biases[l - 1] ? weights[l][j, counts[l - 1]] : 0;
                    for (int i = 0; i < counts[l - 1]; i++) sum += weights[l][j, i] * values[i];
                    // Every layer uses the logistic sigmoid, whatever activation the architecture
                    // names, unlike Encog, which applies the named one.
                    next[j] = 1.0 / (1.0 + Math.Exp(-sum));
                }
                values = next;
            }
            Array.Copy(values, output, values.Length);
        }

        public ML.Data.IMLData Compute(ML.Data.IMLData input)
        {
            double[] output = new double[counts[counts.Length - 1]];
            Compute(input.Data, output);
            return new ML.Data.Basic.BasicMLData(output, false);
        }
    }
}
