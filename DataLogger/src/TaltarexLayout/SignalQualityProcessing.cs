/*
 * Scores the quality of a sampled signal stream by cutting it into fixed-length blocks, measuring
 * each block's amplitude and power spectrum, and sorting blocks into baseline, signal,
 * motion-artifact or line-noise groups. AppendSamples maps sample times onto the caller's array
 * and feeds Append one value at a time. Once BUFFER_SIZE seconds of samples have gathered,
 * CompleteCurrentBuffer builds an SQBuffer, classifies it with SignalBaseline against the running
 * group estimates, then ages and prunes the group lists. EstimatesUpdate turns those lists into
 * decay-weighted averages, from which SNR and the line, clipping and motion scores are derived.
 * All of this state lives on one SQProcessor and is reset by Flush.
 */
using System;
using System.Numerics;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections.Concurrent;
namespace DataLogger.TaltarexLayout
{
	/// <summary>
	/// Holds thresholds and the nested SQProcessor that does the processing; the constructor sets
	/// nothing.
	/// </summary>
	public class SignalQualityProcessing
	{
		public SignalQualityProcessing()
		{
		}

		public static float ClippingThreshold = 0.2f;
		public static float MotionArtifactThreshold = 0.2f;
		public static float NoiseBaselineThreshold = 0.00002f;
		public static float LineNoiseThreshold = 4f;

		/// <summary>
		/// Each instance keeps its own block lists and estimates, but every instance shares the
		/// static _syncLock.
		/// </summary>
		public class SQProcessor
		{
			public SQProcessor(double fs)
			{
				// Fs sizes each block (BUFFER_SIZE * Fs samples) and sets the age limit (5 * Fs)
				// used when pruning lists.
				this.Fs = fs;
			}

			/// <summary>
			/// The *_acrms, *_peakFreq and *_medFreq fields are decay-weighted means over the
			/// matching list, copied from EstimatesUpdate only when that list is non-empty, so they
			/// keep their last value when the list empties.
			/// </summary>
			public float baseline_acrms;
			public float baseline_peakFreq;
			public float baseline_medFreq;
			public float signal_acrms;
			public float signal_peakFreq;
			public float signal_medFreq;
			public float history_acrms;
			public float motion_peakFreq;
			public float motion_medFreq;
			/// <summary>
			/// Entry counts from the last EstimatesUpdate; SignalBaseline reads them to decide
			/// whether an estimate exists yet.
			/// </summary>
			public int baselineCount;
			public int signalCount;
			public int motionCount;
			public int historyCount;
			public float SNR;
			public float LineScore;
			public float ClippingScore;
			public float MotionArtifactScore;
			public double Fs;
			private bool isVisible;

			/// <summary>
			/// Next sample time expected by AppendSamples; it is advanced to t2 after each call and
			/// reset to Zero by Flush.
			/// </summary>
			public DataLogger.TaltarexSignalQualityCheck.SampleTime mCurrentTime = DataLogger.TaltarexSignalQualityCheck.SampleTime.Zero;
			/// <summary>
			/// Samples of the block being filled; additions and clearing take _syncLock.
			/// </summary>
			public List<float> currentBuffer = new List<float>();
			/// <summary>
			/// historyBuffers holds the same SQBuffer objects as baselineBuffers and signalBuffers,
			/// so a decay change through one list is seen through the other.
			/// </summary>
			public List<SQBuffer> historyBuffers = new List<SQBuffer>();
			public List<SQBuffer> signalBuffers = new List<SQBuffer>();
			public List<SQBuffer> baselineBuffers = new List<SQBuffer>();
			/// <summary>
			/// Line-noise (and Clipped-typed) blocks; like motion artifacts they are dropped by
			/// age, not by count.
			/// </summary>
			public List<SQBuffer> lineNoiseBuffers = new List<SQBuffer>();
			public List<SQBuffer> motionArtifactBuffers = new List<SQBuffer>();
			public double RangeMin = -5.5;
			public double RangeMax = 5.5;

		    public enum EBufferType { Signal, Baseline, LineNoise, Clipped, MotionArtifact, Indeterminate };
		    /// <summary>
		    /// Static, so one lock object is shared by all SQProcessor instances.
		    /// </summary>
		    private static object _syncLock = new object();

        	/// <summary>
        	/// Upper bound on the fraction of spectral power in the 45–65 Hz bins; above it a block
        	/// is typed LineNoise.
        	/// </summary>
        	public static double LINE_NOISE_MAX = 0.4;
		    /// <summary>
		    /// Upper bound on the fraction of power in the bins around multiples of 75 Hz.
		    /// </summary>
		    public static double LINE_NOISE_TALTAREX_MAX = 0.5;
		    public static double BUFFER_SIZE = 0.125; // in seconds. i.e, 125ms


		    /// <summary>
		    /// One analysed block: its amplitude, spectral summary and a decay weight that starts
		    /// at 1.0 and is multiplied by 0.7 on later steps, so newer blocks dominate weighted
		    /// means.
		    /// </summary>
		    public class SQBuffer
		    {
		        public const double LINE_AMPL_CUTOFF = 0.00000000000001;
		        public double decay;
		        /// <summary>
		        /// line_level and line_level_Taltarex are fractions of the block's total spectral
		        /// power; line_level_tot is the one used for LineScore on line-noise blocks.
		        /// </summary>
		        public double line_level;
		        public double line_level_Taltarex;
		        public double line_level_tot;
		        public float ac_rms; // ac_rms = AC-coupled RMS (i.e. signal standard deviation)
		        public float pkpk;
		        public DataLogger.TaltarexSignalQualityCheck.SampleTime timestamp;
		        public EBufferType bufferType; // type
		        public double fs;
		        /// <summary>
		        /// Peak and median frequency in Hz, computed as bin index times the fixed
		        /// resolution constant.
		        /// </summary>
		        public double spectrumPeakLoc;
		        public double spectrumMedLoc;


		        /// <summary>
		        /// The samples are converted to double for the spectral analysis; the block starts
		        /// Indeterminate and only becomes LineNoise here, with any other type set later by
		        /// CompleteCurrentBuffer.
		        /// </summary>
		        public SQBuffer(float[] data, float ac_rms, float pkpk, DataLogger.TaltarexSignalQualityCheck.SampleTime timestamp, double fs, bool isTaltarex)
		        {
		            
		            // Initialize internal structures.
		            this.ac_rms = ac_rms;
		            this.pkpk = pkpk;
		            this.timestamp = timestamp;
		            this.fs = fs;
		            this.bufferType = EBufferType.Indeterminate;
		            double spectrumPeak;
		            double spectrumMed;


		            // Perform any required computations.
		            double[] dataDouble = new double[data.Length];
		            for (int i = 0; i < data.Length; i++)
		            {
		                dataDouble[i] = (double)data[i];
		            }
		            
		            CalculateHarmonicsCharacteristics(dataDouble, fs, out this.line_level, out this.line_level_Taltarex, out this.line_level_tot, out spectrumPeak, out spectrumMed, isTaltarex);
		            spectrumPeakLoc = spectrumPeak;
		            spectrumMedLoc = spectrumMed;
		            // Fresh blocks get full weight; the 0.7 factors applied in
		            // CompleteCurrentBuffer reduce it afterwards.
		            this.decay = 1.0;
		            // Either the 50 Hz fraction or the 75 Hz-harmonic fraction alone can mark the
		            // block as line noise. isTaltarex only changes line_level_tot.
		            if (this.line_level > LINE_NOISE_MAX || this.line_level_Taltarex > LINE_NOISE_TALTAREX_MAX)
		            {
		                this.bufferType = EBufferType.LineNoise;

		            }
		        }


		        /// <summary>
		        /// Removes the mean, takes the one-sided power spectrum and reports which share of
		        /// the total power lies near 50 Hz and near multiples of 75 Hz, plus the peak and
		        /// median frequencies of the remaining spectrum.
		        /// </summary>
		        public static void CalculateHarmonicsCharacteristics(double[] data, double Fs, out double line_level, out double line_level_Taltarex, out double line_level_tot, out double spectrumPeak, out double spectrumMed, bool isTaltarex)
		        {
		            double tot = 0.0;
		            for (int i = 0; i < data.Length; i++)
		            {
		                tot += data[i];
		            }
		            // Subtracting the mean keeps the DC bin from dominating the total power and
		            // the peak search.
		            double dcValue = tot / data.Length;


		            double[] temp = new double[data.Count()];
		            for (int i = 0; i < (data.Count()); i++) temp[i] = data[i] - dcValue;

		            double[] spectrum = AutoPowerSpectrum(temp, Fs);

		            double totalSum = spectrum.Sum();
		            // Used as the width of one bin in Hz for every Fs, turning the frequency bands
		            // below into bin indices.
		            double resolution = 7.99139388351007;

		            //check the lineNoise at 50Hz
		            double lineLevel50 = 0.0;
		            // Bins from round(45/resolution)=6 up to round(65/resolution)=8, exclusive, so
		            // bins 6 and 7 are summed.
		            for (int i = (int)Math.Round(45 / resolution); i < Math.Round(65 / resolution); i++)
		            {
		                lineLevel50 += spectrum[i];
		            }
		            // A fraction from 0 to 1 of the total power; CompleteCurrentBuffer only
		            // reaches this method after ac_rms passed its check.
		            line_level = lineLevel50 / totalSum;

		            //check the lineNoise around 75,150,225,....,900
		            double lineLevel75x = 0.0;
		            // Twelve bands of ±5 Hz around 75, 150, … 900 Hz; for k=1, bins
		            // round(70/resolution)=9 up to round(80/resolution)=10, so bin 9 only.
		            for (int k = 1; k < 13; k++)
		            {
		                int BinOf75 = 75 * k;
		                for (int i = (int)Math.Round((BinOf75 - 5) / resolution); i < Math.Round((BinOf75 + 5) / resolution); i++)
		                {
		                    // Bins at or past the next-to-last index are skipped, so the higher
		                    // harmonics add nothing when the spectrum is short.
		                    if (i < spectrum.Length-1) lineLevel75x += (double)spectrum[i];
		                }

		            }
		            line_level_Taltarex = lineLevel75x / totalSum;

		            // With isTaltarex the stronger of the two fractions counts; otherwise only the
		            // 50 Hz fraction does.
		            if (isTaltarex)
		            {
		                line_level_tot = Math.Max(line_level_Taltarex, line_level);
		            }
		            else
		            {
		                line_level_tot = line_level;
		            }
		            // When the 50 Hz band is strong enough to mark the block, its power is taken
		            // out of the total so the median below reflects the rest of the spectrum.
		            if (lineLevel50 / totalSum > LINE_NOISE_MAX)
		            {
		                totalSum -= lineLevel50;
		            }

		            double peak = 0.0;
		            double temp2 = 0.0;
		            // The median frequency is the bin where the running sum first passes half of
		            // the (possibly reduced) total power.
		            double halfWay = totalSum / 2.0;
		            spectrumPeak = 0.0;
		            spectrumMed = 0.0;
		            for (int i = 0; i < spectrum.Length; i++)
		            {
		                double tempAdd = spectrum[i];
		                // The same 50 Hz bins are skipped in the peak and median search under the
		                // same condition as the total-power reduction.
		                if (!(i >= (int)Math.Round(45 / resolution) && i < (int)Math.Round(65 / resolution) && line_level > LINE_NOISE_MAX))
		                {
		                    // Using >= means that on ties the highest bin wins.
		                    if (tempAdd >= peak)
		                    {
		                        peak = tempAdd;
		                        spectrumPeak = resolution * i;
		                    }

		                    // Bins are added while the sum is at most halfWay; for spectrum
		                    // {1,2,3,4}, halfWay 5, sums go 1, 3, 6, so spectrumMed is 2 *
		                    // resolution.
		                    if (temp2 <= halfWay)
		                    {
		                        temp2 += tempAdd;
		                        spectrumMed = resolution * i;
		                    }
		                }
		            }


		        }
		        /// <summary>
		        /// Computes the one-sided power spectrum of the input data
		        /// </summary>
		        /// <param name="data"> input data </param>
		        /// <param name="fs"> sampling frequency of the input data </param>
		        /// <returns> one-sided power spectrum of input data </returns>
		        public static double[] AutoPowerSpectrum(double[] data, double fs)
		        {
		            // The cost is quadratic in count, since the transform below is a direct sum
		            // over all samples for every bin.
		            int count = data.Length;
		            //apply hann window first
		            double[] windowedData = new double[count];
		            for (int i = 0; i < count; i++)
		            {
		                // Hann weights multiplied by 1.5; the one-sided bins other than DC are
		                // later divided by 1.5 again.
		                windowedData[i] = 1.5 * data[i] *0.5*(1 - Math.Cos(2 * Math.PI * i / (count - 1)));
		            }


		            Complex[] fftInputData = new Complex[count];
		            // Direct discrete Fourier transform with the negative-exponent sign
		            // convention.
		            double omega = -2 * Math.PI / count;
		            for (int i = 0; i < count; i++)
		            {
		                fftInputData[i] = new Complex();
		                for (int j = 0; j < count; j++)
		                {
		                    fftInputData[i] = (Complex)(windowedData[j]) * Complex.FromPolarCoordinates(1, omega * j * i) + fftInputData[i];
		                }
		            }

		            double[] power = new double[count];
		            for (int i = 0; i < count; i++)
		            {
		                // Squared magnitude divided by count squared.
		                power[i] = (Math.Pow(fftInputData[i].Real, 2) + Math.Pow(fftInputData[i].Imaginary, 2)) / (count * count);
		            }

		            // Only the first count/2 bins are kept; for count 125 that is 62 bins, and the
		            // DC bin is not doubled.
		            double[] onesided = new double[count / 2];
		            onesided[0] = power[0];
		            for (int i = 1; i < (count / 2); i++)
		            {
		                onesided[i] = power[i] * 2;
		                onesided[i] = onesided[i] / ((double)1.5);
		            }

		            return onesided;
		        }

		    }

			/// <summary>
			/// Returns true when at least one block was completed. Calls whose end time t2 is
			/// before mCurrentTime, or whose values are null, change nothing and return false.
			/// </summary>
			public bool AppendSamples(float[] values, DataLogger.TaltarexSignalQualityCheck.SampleTime t1, DataLogger.TaltarexSignalQualityCheck.SampleTime t2)
			{
				if (t2 < mCurrentTime)
				{
					return false;
				}

				if (values == null)
				{
					return false;
				}

				try
				{
					var result = false;
					// Only times from mCurrentTime up to t2 are read, so samples already consumed
					// are skipped; with mCurrentTime 100, t1 90 and t2 110, indices 10 to 19 are
					// used. Times before t1 are skipped as well.
					for (var t = mCurrentTime; t < t2; t = t + DataLogger.TaltarexSignalQualityCheck.SampleTime.One)
					{
						if ((long)(t - t1) >= 0)
						{
							result = Append(values[(long)(t - t1)], this.Fs) || result;
						}
					}
					// Advanced only after the loop, so blocks completed during this call are
					// stamped with the previous end time.
					mCurrentTime = t2;
					return result;
				}
				catch (Exception ex)
				{
					// Any exception, such as an index beyond values, leaves mCurrentTime unchanged
					// and returns false.
					System.Diagnostics.Debug.Assert(false);
				}

				return false;
			}

			/// <summary>
			/// Adds one sample and, once the block holds at least BUFFER_SIZE * fs samples (125 at
			/// 1000 Hz), analyses a copy and empties the block; returns true only on that step.
			/// </summary>
			public bool Append(float p, double fs)
			{
				lock (_syncLock)
				{
					currentBuffer.Add(p);
				}

				// Check if a full buffer (i.e. an epoch) is available.
				if (currentBuffer.Count >= BUFFER_SIZE*fs)
				{
				    // The copy lets the analysis run on a fixed snapshot while currentBuffer is
				    // cleared afterwards.
				    List<float> currentBufferCopy = currentBuffer.ToList();
					lock (this)
					{
						CompleteCurrentBuffer(fs, currentBufferCopy);
						lock (_syncLock)
						{
							currentBuffer.Clear();
						}
					}

					return true;
				}
				else
				{
					return false;
				}
			}


			/// <summary>
			/// Analyses one completed block, files it into a group list, ages and prunes every
			/// list, then recomputes the estimates and scores. An empty list, a flat block (max
			/// equals min) or a block with ac_rms at or below 5e-7 ends the call before any score
			/// changes; the last case also resets all state through Flush.
			/// </summary>
			public void CompleteCurrentBuffer(double Fs, List<float> list)
			{
				float[] data;
				lock (this)
				{
					if (list.Count == 0)
					{
						return;
					}
					data = new float[list.Count];
					list.CopyTo(data);
				}
				// Estimate signal and noise levels

				// Use the "fast" method.
				// Note that we need to "correct" this method for clipping analysis.
				float rms, avg, min, max, ac_rms;
				// One pass gives the mean, RMS, extremes and the standard deviation used as
				// ac_rms.
				FastSignalCharacteristics(data, (int)data.Length, false, out rms, out avg, out min, out max, out ac_rms);

				if (max == min)
				{
					return;
				}

				System.Console.WriteLine("ac_rms :{0}", ac_rms);
				if (ac_rms <= 0.0000005)
				{
					Flush();
					return;
				}
				var isClippedOrSaturated = false; 

				bool isTaltarex = false;
				 
				// The block is stamped with mCurrentTime, which the age pruning below measures
				// against.
				SQBuffer sqBuffer = new SQBuffer(data, ac_rms, max - min, (DataLogger.TaltarexSignalQualityCheck.SampleTime)mCurrentTime, Fs, isTaltarex);

				// Run transient clipping/saturation/line noise analysis first since they are shorter-running analysis
				if (sqBuffer.bufferType == EBufferType.LineNoise || isClippedOrSaturated)
				{
					if (isClippedOrSaturated)
					{
						sqBuffer.bufferType = EBufferType.Clipped;
					}
					// Line-noise blocks skip classification and stay out of the baseline, signal
					// and history estimates.
					lineNoiseBuffers.Add(sqBuffer);

				}


				if (sqBuffer.bufferType != EBufferType.LineNoise && isClippedOrSaturated == false)
				{
					// Classified against the estimates left by the previous block, before this
					// block joins any list.
					int sigBase = SignalBaseline(sqBuffer.line_level, sqBuffer.spectrumPeakLoc, sqBuffer.spectrumMedLoc, ac_rms, baseline_acrms, signal_acrms, baseline_peakFreq, signal_peakFreq, motion_peakFreq, baseline_medFreq, signal_medFreq, motion_medFreq, baselineCount, signalCount, motionCount);
					if (sigBase == (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQBaseline)
					{
						sqBuffer.bufferType = EBufferType.Baseline;
						// Older baseline entries are weakened before the new one is added at full
						// weight.
						for (int i = 0; i < baselineBuffers.Count; i++)
						{
							baselineBuffers[i].decay *= 0.7; 
						}

						baselineBuffers.Add(sqBuffer);
						// The same object then also gets the history decay below; a baseline block
						// added at weight 1.0 ends this step at 0.7, and the next baseline step
						// takes it to 0.7*0.7*0.7 = 0.343.
						historyBuffers.Add(sqBuffer);
					}
					else if (sigBase == (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQSignal)
					{
						sqBuffer.bufferType = EBufferType.Signal;
						for (int i = 0; i < signalBuffers.Count; i++)
						{
							signalBuffers[i].decay *= 0.7; 
						}
						signalBuffers.Add(sqBuffer);
						historyBuffers.Add(sqBuffer);
					}
					else if (sigBase == (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQMotionArtifact)
					{
						sqBuffer.bufferType = EBufferType.MotionArtifact;
						motionArtifactBuffers.Add(sqBuffer);
					}
					else
					{
						sqBuffer.bufferType = EBufferType.Indeterminate;
					}

					// One block is added per call, so removing the oldest entry keeps these lists
					// at 40 or fewer.
					if (baselineBuffers.Count > 40)
					{
						baselineBuffers.RemoveAt(0);
					}

					if (signalBuffers.Count > 40)
					{
						signalBuffers.RemoveAt(0);
					}
				}


				// Walking backwards lets RemoveAt run without skipping the entry that shifts into
				// the freed index.
				for (int i = historyBuffers.Count - 1; i >= 0; i--)
				{
					if ((double)(mCurrentTime - historyBuffers[i].timestamp) > (5 * Fs)) // this buffer is 5 seconds old, remove it
					{
						historyBuffers.RemoveAt(i);
					}
					else
					{
						historyBuffers[i].decay *= 0.7;
					}
				}

				for (int i = lineNoiseBuffers.Count - 1; i >= 0; i--)
				{
					if ((double)(mCurrentTime - lineNoiseBuffers[i].timestamp) > (5 * Fs)) // this buffer is 5 seconds old, remove it
					{
						lineNoiseBuffers.RemoveAt(i);
					}
					else
					{
						lineNoiseBuffers[i].decay *= 0.7;
					}

				}

				for (int i = motionArtifactBuffers.Count - 1; i >= 0; i--)
				{
					if ((double)(mCurrentTime - motionArtifactBuffers[i].timestamp) > (5 * Fs)) // this buffer is 5 seconds old, remove it
					{
						motionArtifactBuffers.RemoveAt(i);
					}
					else
					{
						motionArtifactBuffers[i].decay *= 0.7; 
					}
				}
				int mSignalCount = 0;
				int mBaselineCount = 0;
				int mMotionCount = 0;
				int mHistoryCount = 0;

				float testBaseline_acrms = 0;
				float testSignal_acrms = 0;
				float testHistory_acrms = 0;
				float testBaseline_peakFreq = 0;
				float testSignal_peakFreq = 0;
				float testMotion_peakFreq = 0;
				float testBaseline_medFreq = 0;
				float testSignal_medFreq = 0;
				float testMotion_medFreq = 0;
				// Estimates are read from the lists after this block was added and pruned.
				EstimatesUpdate(out testBaseline_acrms, out testSignal_acrms, out testHistory_acrms,
						out testBaseline_peakFreq, out testSignal_peakFreq, out testMotion_peakFreq, out testBaseline_medFreq, out testSignal_medFreq, out testMotion_medFreq,
						out mBaselineCount, out mSignalCount, out mMotionCount, out mHistoryCount);

				baselineCount = mBaselineCount;
				signalCount = mSignalCount;
				historyCount = mHistoryCount;
				motionCount = mMotionCount;


				// A group with no entries keeps its previous averages.
				if (baselineCount > 0)
				{
					baseline_acrms = testBaseline_acrms;
					baseline_peakFreq = testBaseline_peakFreq;
					baseline_medFreq = testBaseline_medFreq;
				}

				if (signalCount > 0)
				{
					signal_acrms = testSignal_acrms;
					signal_peakFreq = testSignal_peakFreq;
					signal_medFreq = testSignal_medFreq;
				}

				if (historyCount > 0)
				{
					history_acrms = testHistory_acrms;
				}

				if (motionCount > 0)
				{
					motion_peakFreq = testMotion_peakFreq;
					motion_medFreq = testMotion_medFreq;
				}

				if (baselineCount == 0)
				{
					SNR = 0.0f;
				}
				else
				{
					// Ratio of the weighted history amplitude to the weighted baseline amplitude;
					// zero until a baseline exists.
					SNR = (history_acrms) / (baseline_acrms);
				}

				// Line noise, clipping and motion artifact scores
				double lineQuality = 0.0;
				// A decay-weighted mean of line_level over history blocks and line_level_tot over
				// LineNoise blocks, times 10; one history block with line_level 0.1 at decay 0.7
				// gives 10*0.07/0.7 = 1.0.
				if (historyBuffers.Count != 0 || lineNoiseBuffers.Count != 0)
				{
					if (lineNoiseBuffers.Count == 0)
					{
						lineQuality = 10.0 * historyBuffers.Sum(x => (x.line_level * x.decay)) / historyBuffers.Sum(x => x.decay);
					}
					else if (historyBuffers.Count == 0)
					{
						lineQuality = 10.0 * lineNoiseBuffers.Where(x=>x.bufferType == EBufferType.LineNoise).Sum(x => (x.line_level_tot * x.decay)) / lineNoiseBuffers.Where(x => x.bufferType == EBufferType.LineNoise).Sum(x => x.decay);
					}
					else
					{
						lineQuality = 10.0 * (historyBuffers.Sum(x => (x.line_level * x.decay)) + lineNoiseBuffers.Where(x => x.bufferType == EBufferType.LineNoise).Sum(x => (x.line_level_tot * x.decay))) / (historyBuffers.Sum(x => x.decay) + lineNoiseBuffers.Where(x => x.bufferType == EBufferType.LineNoise).Sum(x => x.decay));
					}
				}

				LineScore = (float)DataLogger.TaltarexSignalQualityCheck.SQUtilities.Clamp(lineQuality, 0.0, 10.0);

				double clippingQuality = 0.0;
				if (lineNoiseBuffers.Count > 0)
				{
					// Grows with the summed weight of Clipped blocks; a total weight of 0.1
					// already gives 10, the top of the bounds passed to Clamp.
					clippingQuality = 100 * lineNoiseBuffers.Where(x => x.bufferType == EBufferType.Clipped).Sum(x => x.decay);
				}

				ClippingScore = (float)DataLogger.TaltarexSignalQualityCheck.SQUtilities.Clamp(clippingQuality, 0.0, 10.0);

				double motionArtifactQuality = 0.0;
				// Stays 0 until more than five motion-artifact blocks are within the age limit.
				if (motionCount > 5)
				{
					motionArtifactQuality = 100 * motionArtifactBuffers.Sum(x => x.decay);
				}
				MotionArtifactScore = (float)DataLogger.TaltarexSignalQualityCheck.SQUtilities.Clamp(motionArtifactQuality, 0.0, 10.0);

			}

			/// <summary>
			/// Uses Welford's running update for the variance; for data {1,3}, M2 reaches 2 and the
			/// mean 2, so ac_rms is sqrt(2/2) = 1 and rms is sqrt(5). ac_rms divides by the count,
			/// not count minus one.
			/// </summary>
			private void FastSignalCharacteristics(float[] pfData, int dataLength, bool boolean, out float rms, out float avg, out float min, out float max, out float ac_rms)
			{
				float mean = 0.0f;
				float M2 = 0.0f;
				float sum = 0.0f;
				float sum2 = 0.0f;
				int n = 1;
				max = float.MinValue;
				min = float.MaxValue;

				for (n = 1; n <= dataLength; n++)
				{
					float x = pfData[n - 1];
					if (n == 1)
					{
						M2 = 0;
						mean = x;
					}
					else
					{
						M2 = M2 + (n - 1) * (x - mean) * (x - mean) / n;
						mean = mean + (x - mean) / n;
					}
					sum = sum + x;
					sum2 = sum2 + x * x;
					max = ((max > x) ? max : x);
					min = ((min < x) ? min : x);
				}

				rms = (float)Math.Sqrt(sum2 / dataLength);
				avg = sum / dataLength;
				ac_rms = (float)Math.Sqrt(M2 / dataLength);
			}

			/// <summary>
			/// Clears the sample block, all lists, counts and averages; SNR and the three scores
			/// keep their last values until the next completed block.
			/// </summary>
			public void Flush()
			{
				System.Console.WriteLine("flush called...");
				lock (this)
				{
					this.mCurrentTime = DataLogger.TaltarexSignalQualityCheck.SampleTime.Zero;
					lock (_syncLock)
					{
						this.currentBuffer = new List<float>();
					}
					signal_acrms = 0.0f;
					baseline_acrms = 0.0f;
					history_acrms = 0.0f;
					signalCount = 0;
					baselineCount = 0;
					historyCount = 0;
					motionCount = 0;
					signal_peakFreq = 0.0f;
					baseline_peakFreq = 0.0f;
					motion_peakFreq = 0.0f;
					signal_medFreq = 0.0f;
					baseline_medFreq = 0.0f;
					motion_medFreq = 0.0f;
					baselineBuffers = new List<SQBuffer>();
					signalBuffers = new List<SQBuffer>();
					motionArtifactBuffers = new List<SQBuffer>();
					historyBuffers = new List<SQBuffer>();
					lineNoiseBuffers = new List<SQBuffer>();
				}
			}

			/// <summary>
			/// Every output is first zeroed; averages for a group are filled in only when its list
			/// is non-empty, each weighted by the entries' decay.
			/// </summary>
			public void EstimatesUpdate(out float outBaseline_acrms, out float outSignal_acrms, out float outHistory_acrms, out float outBaseline_peakFreq, out float outSignal_peakFreq, out float outMotion_peakFreq, out float outBaseline_medFreq, out float outSignal_medFreq, out float outMotion_medFreq, out int outBaselineCount, out int outSignalCount, out int outMotionCount, out int outHistoryCount)
			{
				outSignalCount = outBaselineCount = outMotionCount = outHistoryCount = 0;
				outBaseline_acrms = outSignal_acrms = outHistory_acrms = 0.0f;
				outBaseline_peakFreq = outSignal_peakFreq = outMotion_peakFreq = 0.0f;
				outBaseline_medFreq = outSignal_medFreq = outMotion_medFreq = 0.0f;

				// Counts and sums are taken from these bag copies rather than from the lists
				// directly.
				var tempBaseline = new ConcurrentBag<SQBuffer>();
				var tempSignal = new ConcurrentBag<SQBuffer>();
				var tempHistory = new ConcurrentBag<SQBuffer>();
				var tempMotion = new ConcurrentBag<SQBuffer>();

				for (int i = 0; i < baselineBuffers.Count; i++)
				{
					tempBaseline.Add(baselineBuffers[i]);
				}

				for (int i = 0; i < signalBuffers.Count; i++)
				{
					tempSignal.Add(signalBuffers[i]);
				}

				for (int i = 0; i < historyBuffers.Count; i++)
				{
					tempHistory.Add(historyBuffers[i]);
				}

				for (int i = 0; i < motionArtifactBuffers.Count; i++)
				{
					tempMotion.Add(motionArtifactBuffers[i]);
				}

				outSignalCount = tempSignal.Count();
				outBaselineCount = tempBaseline.Count();
				outMotionCount = tempMotion.Count();
				outHistoryCount = tempHistory.Count();

				if (outBaselineCount > 0)
				{
					// For ac_rms 1.0 at decay 0.7 and 2.0 at decay 1.0, the weighted mean is
					// (0.7+2.0)/1.7 ≈ 1.59.
					outBaseline_acrms = (float)(tempBaseline.Sum(x => (x.ac_rms * x.decay)) / tempBaseline.Sum(x => x.decay));
					outBaseline_peakFreq = (float)(tempBaseline.Sum(x => (x.spectrumPeakLoc * x.decay)) / tempBaseline.Sum(x => x.decay));
					outBaseline_medFreq = (float)(tempBaseline.Sum(x => (x.spectrumMedLoc * x.decay)) / tempBaseline.Sum(x => x.decay));
				}

				if (outSignalCount > 0)
				{
					outSignal_acrms = (float)(tempSignal.Sum(x => (x.ac_rms * x.decay)) / tempSignal.Sum(x => x.decay));
					outSignal_peakFreq = (float)(tempSignal.Sum(x => (x.spectrumPeakLoc * x.decay)) / tempSignal.Sum(x => x.decay));
					outSignal_medFreq = (float)(tempSignal.Sum(x => (x.spectrumMedLoc * x.decay)) / tempSignal.Sum(x => x.decay));
				}

				if (outMotionCount > 0)
				{
					outMotion_peakFreq = (float)(tempMotion.Sum(x => (x.spectrumPeakLoc * x.decay)) / tempMotion.Sum(x => x.decay));
					outMotion_medFreq = (float)(tempMotion.Sum(x => (x.spectrumMedLoc * x.decay)) / tempMotion.Sum(x => x.decay));
				}

				if (outHistoryCount > 0)
				{
					outHistory_acrms = (float)(tempHistory.Sum(x => (x.ac_rms * x.decay)) / tempHistory.Sum(x => x.decay)); 
				}
			}

			/// <summary>
			/// Returns a SignalDetail code: baseline, signal or motion artifact, using the block's
			/// spectrum and ac_rms against the running estimates; lineLev does not enter the
			/// decision. With no estimates yet, a block with peak and median above 10 Hz and median
			/// at most 50 Hz becomes the first baseline.
			/// </summary>
			public int SignalBaseline(double lineLev, double peakLoc, double medLoc, float bufferRms, float bas_acrms, float sig_acrms, float bas_peakFreq, float sig_peakFreq, float mot_peakFreq, float bas_medFreq, float sig_medFreq, float mot_medFreq, int basC, int sigC, int motC)
			{
				// Energy at or below 10 Hz counts as baseline only when a baseline exists and the
				// block's RMS lies within 20% of it; otherwise it is a motion artifact.
				if (peakLoc <= 10 || medLoc <= 10)
				{
					if (basC > 0)
					{
						if ((Math.Abs((bufferRms - bas_acrms)) / bas_acrms) <= 0.2)
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQBaseline;
						}
						else
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQMotionArtifact;
						}
					}
					else
					{
						return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQMotionArtifact;
					}
				}
				else
				{
					// Quieter than the baseline estimate always means baseline.
					if (basC > 0 && bufferRms < bas_acrms)
					{
						return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQBaseline;
					}

					// Louder than the signal estimate means signal, unless the median and peak
					// frequencies both lie nearer the motion estimates.
					if (sigC > 0 && bufferRms > sig_acrms)
					{
						if (sigC > 0 && motC > 0 && Math.Abs(medLoc - mot_medFreq) < Math.Abs(medLoc - sig_medFreq) && Math.Abs(peakLoc - mot_peakFreq) < Math.Abs(peakLoc - sig_peakFreq))
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQMotionArtifact;
						}
						else
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQSignal;
						}
					}

					// For median frequencies at or below 50 Hz, spectral closeness to the signal
					// estimate or an RMS at least 20% away from the baseline gives signal;
					// otherwise baseline.
					if (medLoc <= 50)
					{
						if (sigC > 0 && basC > 0 && Math.Abs(medLoc - sig_medFreq) < Math.Abs(medLoc - bas_medFreq) && Math.Abs(peakLoc - sig_peakFreq) < Math.Abs(peakLoc - bas_peakFreq))
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQSignal;
						}

						if (basC > 0 && Math.Abs((bufferRms - bas_acrms)) / bas_acrms >= 0.2)
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQSignal;
						}

						return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQBaseline;
					}
					else
					{
						// Above 50 Hz the block is baseline when its RMS is within 20% of the
						// baseline and its spectrum lies nearer the baseline in both measures.
						if (sigC > 0 && basC > 0 && (Math.Abs((bufferRms - bas_acrms)) / bas_acrms) <= 0.2 && Math.Abs(medLoc - sig_medFreq) > Math.Abs(medLoc - bas_medFreq) && Math.Abs(peakLoc - sig_peakFreq) > Math.Abs(peakLoc - bas_peakFreq))
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQBaseline;
						}

						// Otherwise baseline needs an RMS within 5%; with baseline 1.0 and block
						// 1.1 the 10% gap fails and the block is signal.
						if (basC > 0 && (Math.Abs((bufferRms - bas_acrms)) / bas_acrms) <= 0.05)
						{
							return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQBaseline;
						}

						return (int)DataLogger.TaltarexSignalQualityCheck.SignalDetail.SQSignal;
					}
				}
			}
		}
	}
}
