/*
 * Contract for storing document bytes and reading them back later by file name.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Application.Common.Services.FileDocumentManager
{
    public interface IFileDocumentService
    {
        /// <summary>
        /// Size is nullable, and description and creator id default to empty strings when omitted.
        /// </summary>
        Task<string> UploadAsync(
            string originalFileName,
            string extension,
            byte[] fileData,
            long? size,
            string description = "",
            string createdById = "",
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Both methods accept an optional cancellation token.
        /// </summary>
        Task<byte[]> GetFileAsync(string fileName, CancellationToken cancellationToken = default);
    }
}
