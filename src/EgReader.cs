/*
 * Builds an Encog feedforward network from a text asset under Resources "Data/Neural/". It reads
 * the layer sizes and the weights from two "key=value" lines at fixed positions and returns the
 * result as a BasicNetwork.
 */
using System.IO;
using System.Globalization;

using UnityEngine;

using Encog;
using Encog.ML;
using Encog.ML.Factory;
using Encog.Neural.Networks;
using Encog.Neural.Networks.Structure;
using Encog.Util.CSV;

public static class EgReader
{
	public static BasicNetwork loadNeuralNetwork(string fileName)
	{
		TextAsset netFile = (TextAsset)Resources.Load("Data/Neural/" + fileName, typeof(TextAsset));
		StringReader reader = new StringReader(netFile.text);

        if (reader == null)
        {
            return null;
        }

		// The first 14 lines are read, and only the 14th is used: after its '=' it holds the
		// comma-separated neuron counts.
		string line = reader.ReadLine();

		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();

		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();

		line = line.Substring(line.IndexOf('=') + 1);
		string[] neurons = line.Split(',');
		// The counts are reversed, so the last one listed becomes the first layer. For example,
		// "2,5,3" gives "3:B->SIGMOID->5:B->SIGMOID->2".
		System.Array.Reverse(neurons);

		string structure = neurons[0];
		for (int i = 1; i < neurons.Length; ++i)
			structure += ":B->SIGMOID->" + neurons[i];

		// Six more reads land on the 20th line, which holds the comma-separated weights after its
		// '='.
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();
		line = reader.ReadLine();

		line = line.Substring(line.IndexOf('=') + 1);
        neurons = line.Split(',');

		double[] weights = new double[neurons.Length];
		int j = 0;

		foreach(string neuron in neurons) 
		{
			// The weights are written with a decimal point whatever the device's culture.
			weights[j] = double.Parse(neuron, CultureInfo.InvariantCulture);
			j++;
		}

		MLMethodFactory networkFactory = new MLMethodFactory();
		// The structure string carries the layer sizes. The weights line must supply exactly as
		// many values as the network needs.
		IMLMethod method = networkFactory.Create("feedforward", structure, 0, 0);
		((IMLEncodable)method).DecodeFromArray(weights);

		return (BasicNetwork)method;
	}
}
