/*
 * Random helper built on one shared Random: uniform scales NextDouble into [a, b), and normal uses
 * the cosine branch of Box-Muller.
 */
using System;
namespace pckcsj_student
{
    public class z_math
    {
        private readonly Random rd = new Random();
        // [a, b) 上的均匀分布
        public double uniform(double a, double b)
        {
            return a + (b - a) * rd.NextDouble();
        }
        // 正态分布（Box-Muller）
        public double normal(double mu, double sigma)
        {
            // 1 - NextDouble lies in (0, 1], so Log never gets zero.
            double u1 = 1.0 - rd.NextDouble();
            double u2 = rd.NextDouble();
            return mu + sigma * Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2);
        }
    }
}
