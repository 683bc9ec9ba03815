/*
 * Stores uploaded files of two kinds, images and documents. The bytes go to a per-kind folder
 * under a new unique name, and a record row keeps the original name, extension, size, description
 * and uploader. Reads fetch the bytes back by the generated name.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Application.Common.Services.FileDocumentManager;
using Application.Common.Services.FileImageManager;
using Domain.Entities;
using Infrastructure.DataAccessManager.EFCore.Contexts;
using Microsoft.Extensions.Configuration;

namespace Infrastructure.FileManager
{
    /// <summary>
    /// Keeps uploaded bytes in a folder (setting FileStorage:{kind}Folder, default App_Data/{kind}
    /// under the working folder) under a generated unique name, and a row of what was uploaded.
    /// </summary>
    public abstract class FileStoreService<TRow> where TRow : FileRecord, new()
    {
        private readonly DataContext _context;
        private readonly string _folder;

        protected FileStoreService(DataContext context, IConfiguration configuration, string kind)
        {
            _context = context;
            // Resolved once to an absolute path. For kind Image the key is
            // FileStorage:ImageFolder, and a relative default resolves against the working folder
            // at construction time.
            _folder = Path.GetFullPath(configuration[$"FileStorage:{kind}Folder"] ?? Path.Combine("App_Data", kind));
        }

        public async Task<string> UploadAsync(string originalFileName, string extension, byte[] fileData, long? size,
            string description = "", string createdById = "", CancellationToken cancellationToken = default)
        {
            // Extension ".png" or "png" both give a 32-hex-digit name ending in ".png"; the row
            // keeps extension exactly as passed.
            var fileName = Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.');
            Directory.CreateDirectory(_folder);
            // The bytes are written before the row is added, so a failed write throws before
            // anything is saved; SaveChangesAsync then commits every change this context tracks.
            await File.WriteAllBytesAsync(Path.Combine(_folder, fileName), fileData, cancellationToken);
            _context.Add(new TRow
            {
                FileName = fileName, OriginalFileName = originalFileName, Extension = extension,
                Size = size, Description = description, CreatedById = createdById
            });
            await _context.SaveChangesAsync(cancellationToken);
            return fileName;
        }

        public Task<byte[]> GetFileAsync(string fileName, CancellationToken cancellationToken = default) =>
            File.ReadAllBytesAsync(Path.Combine(_folder, Path.GetFileName(fileName)), cancellationToken);
    }

    public class FileImageService : FileStoreService<FileImage>, IFileImageService
    {
        public FileImageService(DataContext context, IConfiguration configuration) : base(context, configuration, "Image") { }
    }

    public class FileDocumentService : FileStoreService<FileDocument>, IFileDocumentService
    {
        public FileDocumentService(DataContext context, IConfiguration configuration) : base(context, configuration, "Document") { }
    }
}
