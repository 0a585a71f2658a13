// Stand-in for the Optane pinning service's client entry points (Intel.Optane.Pinning): the API interface and
// the factory that hands out the one service connection.
using System.Collections.Generic;

namespace Intel.Optane.Pinning
{
    public interface IPinningServiceApi
    {
        PinningInfo GetPinningInfo();

        bool IsServiceRunning();

        IPinnedFilesCollection GetPinnedFilesDirectories();

        void PinFilesDirectories(IEnumerable<string> paths);

        void UnpinFilesDirectories(IEnumerable<string> paths);

        List<PinApplication> GetPinnedApplications();

        void PinApplication(string path);

        void UnpinApplication(string path);

        void TriggerMigration();
    }

    public class PinningServiceApiFactory
    {
        private readonly IPinningServiceApi mApi = new PinningService();

        public static PinningServiceApiFactory Instance { get; } = new PinningServiceApiFactory();

        /// <summary>
        /// The same service for every caller, so what one view pins the others see.
        /// </summary>
        public IPinningServiceApi GetPinningApi()
        {
            return mApi;
        }
    }
}
