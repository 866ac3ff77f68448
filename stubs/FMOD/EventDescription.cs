// Stand-in for FMOD.Studio.EventDescription: the event an instance plays, named by its path; there are no banks, so its length is 0 and it is 2D.
namespace FMOD.Studio
{
    /// <summary>
    /// Any path gives a usable description, and length 0, 2D and zero distances are fixed, where
    /// FMOD reads them from loaded banks.
    /// </summary>
    public struct EventDescription
    {
        readonly string path;

        internal EventDescription(string path)
        {
            this.path = path;
        }

        public RESULT getPath(out string path)
        {
            path = this.path;
            return this.path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getLength(out int length)
        {
            length = 0;
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT is3D(out bool is3D)
        {
            is3D = false;
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getMinMaxDistance(out float min, out float max)
        {
            min = 0f;
            max = 0f;
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }

        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            parameter = new PARAMETER_DESCRIPTION { name = name, id = new PARAMETER_ID { data1 = (uint)name.GetHashCode() } };
            return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
        }
    }
}
