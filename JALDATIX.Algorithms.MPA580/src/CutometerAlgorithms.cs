/*
 * Turns a list of cutometer samples into time–depth and depth–pressure point arrays and passes
 * them to the Q, F and R parameter objects under one of four computation modes. The constructors
 * store the samples in three static lists, so every instance and every internal static helper
 * reads the data of the most recently constructed object. Each ComputeMode method first builds the
 * point arrays through transformDataPoint and then creates and runs the parameter objects; only
 * Mode1 leaves Qparams set. The static helpers turn a time into a sample Count by multiplying by
 * 100 and rounding to nearest, ties to even.
 */
using JALDATIX.HMath.LinearRegression;
using JALDATIX.Algorithms.MPA580.CutometerModels;
using JALDATIX.Algorithms.MPA580.CutometerParameters;
using JALDATIX.Algorithms.MPA580.Structs;
using System;
using System.Linq;
using System.Collections.Generic;

namespace JALDATIX.Algorithms.MPA580
{
	public class CutometerAlgorithms
	{

		/// <summary>
		/// Shared by all instances; when true, the two Analyze methods print the inflection point
		/// they find.
		/// </summary>
		private static bool debug = false;
		private int repetition;
		private int aTime;
		private int bTime;
		/// <summary>
		/// Static, so each constructor call replaces these lists for every instance. Samples
		/// supplies the time and depth columns, PressureSamples supplies the pressure matched by
		/// list index, and FullData is used only by GetPressureAt.
		/// </summary>
		private static List<CutometerSample> Samples;
		private static List<CutometerSample> PressureSamples;
		private static List<CutometerSample> FullData;
		/// <summary>
		/// Two rows of equal length: row 0 holds each sample's ElapsedTime and row 1 its Depth.
		/// </summary>
		private double[][] _qPoints;
		/// <summary>
		/// Row 0 is the very same depth array as row 1 of _qPoints; row 1 holds pressures, which
		/// stay zero unless computePressureDepth is set.
		/// </summary>
		private double[][] _depthPressurePoints;
		private bool computePressureDepth;


		private QParameters _Q_Params = null;
		public QParameters Qparams { get { return _Q_Params; } }

		private FParameters _F_Params = null;
		public FParameters Fparams { get { return _F_Params; } }

		private RParameters _R_params = null;
		public RParameters Rparams { get { return _R_params; } }

		[System.Runtime.CompilerServices.SpecialName]
		internal static bool GetVerbose() => debug;

		[System.Runtime.CompilerServices.SpecialName]
		internal static void SetVerbose(bool arg) => debug = arg;

		#region Computation Modes Classes

		/// <summary>
		/// This overload fills FullData, which GetPressureAt reads, from the same list as Samples. A List argument binds
		/// to the IList overload instead, because that overload is the more specific match.
		/// </summary>
		public CutometerAlgorithms(IEnumerable<CutometerSample> samples, Int32 repetition, Int32 aTime, Int32 bTime)
		{
			if (samples == null || !samples.Any())
				throw new ArgumentException("Cutometer samples can not be null or empty");

			// Here all three lists hold every property of the input samples, unlike initData,
			// which copies only some properties into each list.
			Samples = samples.ToList();
			PressureSamples = samples.ToList();
			FullData = Samples.ToList();
			this.aTime = aTime;
			this.bTime = bTime;
			this.repetition = repetition;
		}


		public CutometerAlgorithms(IList<CutometerSample> cutoSamples, Int32 repetition, Int32 aTime, Int32 bTime)
		{
			if (cutoSamples == null || cutoSamples.Count == 0)
				throw new ArgumentException("Cutometer samples can not be null or empty");

			initData(cutoSamples);
			this.aTime = aTime;
			this.bTime = bTime;
			this.repetition = repetition;

		}

		/// <summary>
		/// Builds new sample objects instead of storing the caller's. Samples receives only Count
		/// and Depth, PressureSamples only Depth and Pressure, and FullData all three; no other
		/// property is copied.
		/// </summary>
		private void initData(IList<CutometerSample> cutoSamples)
		{
			Samples = new List<CutometerSample>();
			PressureSamples = new List<CutometerSample>();
			FullData = new List<CutometerSample>();
			foreach (var sample in cutoSamples)
			{
				Samples.Add(new CutometerSample()
				{
					Count = sample.Count,
					Depth = sample.Depth
				});
				PressureSamples.Add(new CutometerSample()
				{
					Depth = sample.Depth,
					Pressure = sample.Pressure
				});
				FullData.Add(new CutometerSample()
				{
					Depth = sample.Depth,
					Pressure = sample.Pressure,
					Count = sample.Count
				});
			}
		}

		/// <summary>
		/// Order matters here: QParameters.Mode1 must run before RParameters reads IP_Extension and
		/// IP_Recovery from it. computePressureDepth is false, so RParameters receives an all-zero
		/// pressure row.
		/// </summary>
		public void ComputeMode1()
		{
			computePressureDepth = false;
			transformDataPoint();
			_Q_Params = new QParameters(_qPoints, repetition, aTime, bTime);
			_F_Params = new FParameters(_qPoints, repetition, aTime, bTime);
			_R_params = new RParameters(_qPoints, _depthPressurePoints, repetition, aTime, bTime);
			_Q_Params.Mode1();
			_R_params.ComputeFromInflectionPoints(_Q_Params.IP_Extension, _Q_Params.IP_Recovery);
			_F_Params.Mode1();

			// Both analyses index the points at aTime * 100, and the recovery fits reach nine
			// samples past that index, so at least aTime * 100 + 10 samples are needed.
			AnalyzeExtension(_qPoints, aTime);
			AnalyzeRecovery(_qPoints, aTime);
		}

		public void ComputeMode2()
		{
			// Clearing Q and F first keeps results from an earlier mode from showing through the
			// properties; Qparams stays null after this mode.
			_Q_Params = null;
			_F_Params = null;
			computePressureDepth = true;
			transformDataPoint();
			if (PressureSamples == null || PressureSamples.Count == 0)
				throw new ArgumentException("Pressure samples can not be null or empty.");

			// Pressure is paired with depth by list index, so the two lists must have the same
			// length.
			if (Samples.Count != PressureSamples.Count)
				throw new ArgumentException("Both elastic and pressure sample sizes must be equal.");
			_R_params = new RParameters(_qPoints, _depthPressurePoints, repetition, aTime, bTime);
			_R_params.ComputeSymmetric();
			_F_Params = new FParameters(_qPoints, repetition, aTime, bTime);
			_F_Params.Mode2CTPlus();
		}

		public void ComputeMode3()
		{
			// Same pattern as Mode2, but without the pressure row: Qparams ends up null and R and
			// F use their depth-curve variants.
			_Q_Params = null;
			_F_Params = null;
			computePressureDepth = false;
			transformDataPoint();
			_R_params = new RParameters(_qPoints, _depthPressurePoints, repetition, aTime, bTime);
			_R_params.ComputeWithDepthCurve();
			_F_Params = new FParameters(_qPoints, repetition, aTime, bTime);
			_F_Params.Mode3CTPlus();
		}

		public void ComputeMode4()
		{
			// Like Mode3, but R computes from the recovery inflection and F runs its Mode4
			// variant.
			_Q_Params = null;
			_F_Params = null;
			computePressureDepth = false;
			transformDataPoint();
			_R_params = new RParameters(_qPoints, _depthPressurePoints, repetition, aTime, bTime);
			_R_params.ComputeRecoveryInflection();
			_F_Params = new FParameters(_qPoints, repetition, aTime, bTime);
			_F_Params.Mode4CTPlus();
		}
		#endregion

		#region Other Methods
		/// <summary>
		/// Reads Samples and, when requested, PressureSamples position by position. The depth array
		/// is shared by both point sets, so changing one changes the other.
		/// </summary>
		private void transformDataPoint()
		{
			int count = Samples.Count;
			//X-axis data points
			double[] xNew = new double[count];
			// y-axis data points 
			double[] yNew = new double[count];
			double[] depthPressure = new double[count];
			for (int i = 0; i < count;++i)
			{
				xNew[i] = Samples[i].ElapsedTime;
				yNew[i] = Samples[i].Depth;
				if (computePressureDepth)
					depthPressure[i] = PressureSamples[i].Pressure;
			}
			_qPoints = new double[][] { xNew, yNew };
			_depthPressurePoints = new double[][] { yNew, depthPressure };
		}

		/// <summary>
		/// Scans from the sample whose Count is round(T * 100) onward for the deepest one; T = 1.5
		/// gives start Count 150.
		/// </summary>
		internal static PointD GetMaxDepthPoint(Double T)
		{
			int aT = Convert.ToInt32(T * 100.0);
			var data = Samples.Where(s => s.Count >= aT);
			// The start value is read at list position aT, while the filter uses Count. Because
			// the comparison is strict, the earliest of equal maxima is kept.
			var MaxDepth = Samples[aT].Depth;
			// The X of the returned point is the sample Count, not the elapsed time.
			PointD maxDepthPoint = new PointD(Samples[aT].Count, Samples[aT].Depth);
			foreach (var d in data)
			{
				if (d.Depth > MaxDepth)
				{
					maxDepthPoint = new PointD(d.Count, d.Depth);
					MaxDepth = d.Depth;
				}
			}

			return maxDepthPoint;
		}

		/// <summary>
		/// Returns the pressure of the last sample in FullData order whose depth is at least the
		/// depth at Count round(Time * 100). The sample at that Count itself qualifies, so if no
		/// later sample is as deep, its own pressure is returned.
		/// </summary>
		internal static double GetPressureAt(Double Time)
		{
			int t1 = Convert.ToInt32(Time * 100.0);
			var startSample = FullData.Find(s => s.Count == t1);
			var afterSample = FullData.FindAll(p => p.Depth >= startSample.Depth);
			return afterSample == null ? FullData.Find(p => p.Count == t1).Pressure : afterSample.Last().Pressure;
		}

		/// <summary>
		/// First throws if no sample has that Count; Time 0.25 looks up Count 25 and rounds its
		/// depth to four decimals.
		/// </summary>
		internal static double GetDepthAt(Double Time)
		{
			int t1 = Convert.ToInt32(Time * 100.0);
			return Math.Round(Samples.First(s => s.Count == t1).Depth, 4);
		}

		internal static double GetPressureAtCount(Double time)
		{
			int t1 = Convert.ToInt32(time * 100.0);
			var startSample = Samples.First(s => s.Count == t1);
			// The pressure samples line up one to one with the depth samples, so the pressure is
			// read at the same index.
			return PressureSamples[Samples.IndexOf(startSample)].Pressure;
		}

		/// <summary>
		/// Uses list positions, not Count values: t1 = 0.5 and t2 = 1.0 give start index 50 and
		/// span 50, so samples 50 through 100 form 50 trapezoids.
		/// </summary>
		internal static double ComputeArea(Double t1, Double t2)
		{
			double tOne = t1 * 100.0;
			double tTwo = t2 * 100.0;
			int T1 = Convert.ToInt32(tOne);
			int TT = Convert.ToInt32(tTwo - T1);
			double VTimeSum = 0;

			List<CutometerSample> range = Samples.Skip(T1).Take(TT + 1).ToList();
			// Trapezoid rule: each step adds the mean of two neighbouring depths times their
			// ElapsedTime gap. A range with fewer than two samples gives 0.
			for (int i = 1; i < range.Count; i++)
			{
				double depthMean = (range[i].Depth + range[i - 1].Depth) / 2;
				double timeDiff = (range[i].ElapsedTime - range[i - 1].ElapsedTime);
				double vTime = depthMean * timeDiff;
				VTimeSum += vTime;
			}

			return VTimeSum;

		}

		/// <summary>
		/// Uses the same index range as ComputeArea: t1 = 0.5 and t2 = 0.6 sum the 11 depths at
		/// positions 50 through 60. The sum is rounded to four decimals before it is divided by
		/// 100.
		/// </summary>
		internal static double SumDepthBetween(Double t1, Double t2)
		{
			double tOne = t1 * 100.0;
			double tTwo = t2 * 100.0;
			int T1 = Convert.ToInt32(tOne);
			int STime = Convert.ToInt32(tTwo - T1);

			var range = Samples.Skip(T1).Take(STime + 1).Select(s => s);

			return Math.Round(range.Select(c => c.Depth).Sum(), 4) / 100;
		}

		/// <summary>
		/// Fits lines to the first samples, picks one as the extension core line, and collects
		/// every sample before index m that lies within 0.007 of that line, measured perpendicular
		/// to it.
		/// </summary>
		internal static InflectionPointProcessing AnalyzeExtension(double[][] points, int m)
		{
			double R_square = 0;
			double Beta_0 = 0;
			double Beta_1 = 0;
			double distance = 0.007;
			if (points == null || points[1].Length == 0)
				throw new Exception("Points array cannnot be empty or null..!!");

			InflectionPointProcessing output = new InflectionPointProcessing();
			// m arrives in whole time units and becomes a sample index; aTime 2 gives index 200.
			m = m * 100;
			//Derivatives
			List<LineRegressionModel> basicDerivatives = new List<LineRegressionModel>();

			//Find information about the points involved in regression
			for (int mViscous = 0; mViscous < 14; mViscous++)
			{
				// All fourteen fits start at the first sample and use 4 up to 17 points, so points
				// must hold at least 17 entries.
				double[] x_s = new double[4 + mViscous];
				double[] y_s = new double[4 + mViscous];
				for (int j = 0; j < x_s.Length; ++j)
				{
					x_s[j] = points[0][j];
					y_s[j] = points[1][j];
				}

				SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
				basicDerivatives.Add(new LineRegressionModel()
				{
					Intercept = Beta_0,
					Slope = Beta_1,
					RsQuare = R_square
				});
			}

			//Find max of D to find gradient line
			var bestLine = basicDerivatives.Max();
			// Max picks one fit by LineRegressionModel's own ordering; its intercept and slope
			// become the core line.
			output.CorelineExtC0 = bestLine.Intercept;
			output.CorelineExtC1 = bestLine.Slope;

			//Parallel lines
			int dX = -1;
			List<PointD> intersectedPoints = new List<PointD>();
			dX = 0;
			for (; dX < m; dX++)
			{
				double withInLineDataPoint = points[1][dX];
				double valueOnX = points[0][dX];
				double valueOnY = bestLine.Slope * valueOnX + bestLine.Intercept;
				// Multiplying the vertical gap by cos(atan(slope)) gives the perpendicular
				// distance. With slope 1 the factor is 0.7071, so a gap of 0.009 becomes 0.0064
				// and the point counts.
				double thetaOne = Math.Cos(Math.Atan(bestLine.Slope));

				if ((Math.Abs(Math.Abs(withInLineDataPoint - valueOnY) * thetaOne)) < distance)
				{
					intersectedPoints.Add(new PointD(valueOnX, withInLineDataPoint));
				}
			}

			//Inflection Points
			if (intersectedPoints.Count > 0)
			{
				// The X and Y maxima are taken independently, so the point can combine coordinates
				// from two different samples.
				output.IP_Extension = new PointD(intersectedPoints.Max(x => x.X), intersectedPoints.Max(x => x.Y));
				// Depth at index m times m / 100, which is aTime again: depth 0.5 at aTime 2 gives
				// 1.0.
				output.AreaA0 = (points[1][m] * m / 100);
				// Subtracts a triangle whose height is that depth and whose base is depth / slope.
				// With depth 0.5 and slope 2 the triangle is 0.0625, giving 0.9375.
				output.AreaA = output.AreaA0 - ((0.5 * points[1][m] * points[1][m]) / output.CorelineExtC1);
				if (debug)
					Console.WriteLine($" IP Extension in R : x={output.IP_Extension.X},y={output.IP_Extension.Y} ");
			}

			// If no sample lies within the distance, IP_Extension and the areas keep whatever
			// InflectionPointProcessing starts with.
			return output;
		}

		/// <summary>
		/// Fits seven short lines starting at index m, picks one as the recovery core line, and
		/// collects every sample from m onward that lies within 0.007 of that line, measured
		/// perpendicular to it.
		/// </summary>
		internal static InflectionPointProcessing AnalyzeRecovery(double[][] points, int m)
		{
			int dX = -1;
			double R_square = 0;
			double Beta_0 = 0;
			double Beta_1 = 0;
			double distance = 0.007;
			double[] x_s = new double[6], y_s = new double[6];
			if (points == null || points[1].Length == 0)
				throw new Exception("Points array cannnot be empty or null..!!");
			InflectionPointProcessing output = new InflectionPointProcessing();
			m = m * 100;

			// The windows are 6 points from m, m+1 and m+2, then 4 and 5 points from m+3, then 9
			// points from m and m+1. The last window reaches index m+9.
			for (int i = 0; i < 6; ++i)
			{
				x_s[i] = points[0][i + m];
				y_s[i] = points[1][i + m];
			}
			SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
			var d1 = new LineRegressionModel()
			{
				Intercept = Beta_0,
				Slope = Beta_1,
				RsQuare = R_square
			};

			for (int i = 0; i < 6; ++i)
			{
				x_s[i] = points[0][i + 1 + m];
				y_s[i] = points[1][i + 1 + m];
			}
			SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
			var d2 = new LineRegressionModel()
			{
				Intercept = Beta_0,
				Slope = Beta_1,
				RsQuare = R_square
			};

			for (int i = 0; i < 6; ++i)
			{
				x_s[i] = points[0][i + 2 + m];
				y_s[i] = points[1][i + 2 + m];
			}
			SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
			var d3 = new LineRegressionModel()
			{
				Intercept = Beta_0,
				Slope = Beta_1,
				RsQuare = R_square
			};

			x_s = new double[4];
			y_s = new double[4];
			for (int i = 0; i < 4; ++i)
			{
				x_s[i] = points[0][i + 3 + m];
				y_s[i] = points[1][i + 3 + m];
			}
			SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
			var d4 = new LineRegressionModel()
			{
				Intercept = Beta_0,
				Slope = Beta_1,
				RsQuare = R_square
			};
			x_s = new double[5];
			y_s = new double[5];
			for (int i = 0; i < 5; ++i)
			{
				x_s[i] = points[0][i + 3 + m];
				y_s[i] = points[1][i + 3 + m];
			}
			SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
			var d5 = new LineRegressionModel()
			{
				Intercept = Beta_0,
				Slope = Beta_1,
				RsQuare = R_square
			};
			x_s = new double[9];
			y_s = new double[9];
			for (int i = 0; i < 9; ++i)
			{
				x_s[i] = points[0][i + m];
				y_s[i] = points[1][i + m];
			}
			SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
			var d6 = new LineRegressionModel()
			{
				Intercept = Beta_0,
				Slope = Beta_1,
				RsQuare = R_square
			};
			x_s = new double[9];
			y_s = new double[9];
			for (int i = 0; i < 9; ++i)
			{
				x_s[i] = points[0][i + 1 + m];
				y_s[i] = points[1][i + 1 + m];
			}
			SimpleRegression.Fit(x_s, y_s, out R_square, out Beta_0, out Beta_1);
			var d7 = new LineRegressionModel()
			{
				Intercept = Beta_0,
				Slope = Beta_1,
				RsQuare = R_square
			};


			//Find max of D to find gradient line
			var basicDerivatives = new List<LineRegressionModel>();
			basicDerivatives.Add(d1);
			basicDerivatives.Add(d2);
			basicDerivatives.Add(d3);
			basicDerivatives.Add(d4);
			basicDerivatives.Add(d5);
			basicDerivatives.Add(d6);
			basicDerivatives.Add(d7);
			// The chosen fit becomes the recovery core line, chosen by the same ordering as in
			// AnalyzeExtension.
			var bestLine = basicDerivatives.Max();
			output.CorelineRecC0 = bestLine.Intercept;
			output.CorelineRecC1 = bestLine.Slope;


			List<PointD> intersectedPoints = new List<PointD>();
			dX = m;
			// Unlike the extension scan, this one runs from index m to the end of the data.
			for (; dX < points[1].Length; dX++)
			{
				double withInLineDataPoint = points[1][dX];
				double valueOnX = points[0][dX];
				double valueOnY = bestLine.Slope * valueOnX + bestLine.Intercept;
				double thetaOne = Math.Cos(Math.Atan(bestLine.Slope));

				if ((Math.Abs(Math.Abs(withInLineDataPoint - valueOnY) * thetaOne)) < distance)
				{
					intersectedPoints.Add(new PointD(valueOnX, withInLineDataPoint));
				}
			}

			//Inflection Points
			if (intersectedPoints.Count > 0)
			{
				// Pairs the largest X with the smallest Y, again taken from samples that need not
				// be the same.
				output.IP_Recovery = new PointD(intersectedPoints.Max(x => x.X), intersectedPoints.Min(x => x.Y));
				// Same formula as AreaA0: the depth at index m times aTime.
				output.AreaB0 = (points[1][m] * m / 100);
				if (debug)
					Console.WriteLine($" IP Recovery in R : x={output.IP_Recovery.X},y={output.IP_Recovery.Y}");
			}

			return output;

		}

		#endregion
	}
}
