/*
 * Provides static helpers for the mean, population variance and standard deviation, and for the
 * inverse normal distribution. NORMSINV maps a probability to a standard-normal value using one
 * rational approximation for the central region and one for the tails. The two NORMINV overloads
 * shift and scale that result, either by a given mean and deviation or by ones computed from a
 * sample array.
 */
using System;

namespace SolmeLix.Utils.Simulated
{
    /// <summary>
    /// Statistic function
    /// </summary>
    public class StatisticFunction
    {
        /// <summary>
        /// Mean the specified values.
        /// </summary>
        /// <param name="values">Values.</param>
        public static double Mean(double[] values)
        {
            double result = 0;

            foreach (double value in values)
            {
                result += value;
            }

            // An empty array gives 0 / 0, which is NaN for doubles.
            return result / values.Length;
        }

        /// <summary>
        /// Standards the deviation.
        /// </summary>
        /// <returns>The deviation.</returns>
        /// <param name="values">Values.</param>
        public static double StandardDeviation(double[] values)
        {
            // Uses the population variance, so {1, 2, 3} gives sqrt(2/3) ≈ 0.816.
            return Math.Sqrt(Variance(values));
        }

        /// <summary>
        /// Variance the specified values.
        /// </summary>
        /// <param name="values">Values.</param>
        public static double Variance(double[] values)
        {
            // Divides by the count, not count minus one. For {1, 2, 3}: mean 2, squared deviations
            // 1 + 0 + 1 = 2, so the result is 2/3.
            double xbar = Mean(values);
            double result = 0;

            foreach (double value in values)
            {
                result += Math.Pow((value - xbar), 2);
            }

            return result / values.Length;
        }

        /// <summary>
        /// NORMSINV
        /// </summary>
        /// <returns>The NOR msi.</returns>
        /// <param name="p">P.</param>
        public static double NORMSINV(double p)
        {
            double[] a = new double[] { -3.969683028665376e+01, 2.209460984245205e+02, -2.759285104469687e+02, 1.383577518672690e+02, -3.066479806614716e+01, 2.506628277459239e+00 };
            double[] b = new double[] { -5.447609879822406e+01, 1.615858368580409e+02, -1.556989798598866e+02, 6.680131188771972e+01, -1.328068155288572e+01 };
            double[] c = new double[] { -7.784894002430293e-03, -3.223964580411365e-01, -2.400758277161838e+00, -2.549732539343734e+00, 4.374664141464968e+00, 2.938163982698783e+00 };
            double[] d = new double[] { 7.784695709041462e-03, 3.224671290700398e-01, 2.445134137142996e+00, 3.754408661907416e+00 };
            // Probabilities below low or above high use the tail formula. Everything between them
            // uses the central one.
            double low = 0.02425;
            double high = 1 - low;
            double q;

            // Lower tail: q grows as p falls toward 0, giving a negative result. p must stay above
            // 0 for the logarithm to be finite.
            if (p < low)
            {
                q = Math.Sqrt(-2 * Math.Log(p));
                return (((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1);
            }
            else if (high < p)
            {
                // Upper tail mirrors the lower one on 1 - p, with the sign flipped.
                q = Math.Sqrt(-2 * Math.Log(1 - p));
                return -(((((c[0] * q + c[1]) * q + c[2]) * q + c[3]) * q + c[4]) * q + c[5]) / ((((d[0] * q + d[1]) * q + d[2]) * q + d[3]) * q + 1);
            }

            // Central region: a polynomial ratio in r = q² times q. For p = 0.5, q = 0, so the
            // result is 0.
            q = p - 0.5;
            double r = q * q;
            return (((((a[0] * r + a[1]) * r + a[2]) * r + a[3]) * r + a[4]) * r + a[5]) * q / (((((b[0] * r + b[1]) * r + b[2]) * r + b[3]) * r + b[4]) * r + 1);
        }

        /// <summary>
        /// NORMINVs the specified probability, mean, and standard_deviation.
        /// </summary>
        /// <returns>The N O RMI.</returns>
        /// <param name="probability">Probability.</param>
        /// <param name="mean">Mean.</param>
        /// <param name="standard_deviation">Standard deviation.</param>
        public static double NORMINV(double probability, double mean, double standard_deviation)
        {
            // Scales the standard value. For example, a standard value of 0 with mean 10 gives 10.
            return NORMSINV(probability) * standard_deviation + mean;
        }

        /// <summary>
        /// NORMINV the specified probability and values.
        /// </summary>
        /// <param name="probability">Probability.</param>
        /// <param name="values">Values.</param>
        public static double NORMINV(double probability, double[] values)
        {
            // Uses the population standard deviation of values.
            return NORMINV(probability, Mean(values), StandardDeviation(values));
        }
    }
}
