/*
 * Contract for storing image bytes and reading them back by file name, in the same shape as the
 * document service.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Application.Common.Services.FileImageManager
{
    public interface IFileImageService
    {
        Task<string> UploadAsync(
            string originalFileName, string extension,
            byte[] fileData, long? size,
            string description = "", string createdById = "",
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the stored bytes for the given file name.
        /// </summary>
        Task<byte[]> GetFileAsync(string fileName, CancellationToken cancellationToken = default);
    }
}
