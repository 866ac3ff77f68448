// Stand-in for Unity.Jobs.IJobParallelForExtensions: Schedule runs Execute for every index at once and returns a completed handle.
using Unity.Collections;

namespace Unity.Jobs
{
    public static class IJobParallelForExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default) where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++)
            {
                jobData.Execute(i);
            }
            return default;
        }

        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, NativeArray<JobHandle> dependsOn) where T : struct, IJobParallelFor
        {
            return Schedule(jobData, arrayLength, innerloopBatchCount);
        }
    }
}
