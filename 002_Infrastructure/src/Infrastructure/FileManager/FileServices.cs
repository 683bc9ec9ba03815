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
    public abstract class FileStoreService
    {
        private readonly DataContext _context;
        private readonly string _folder;

        protected FileStoreService(DataContext context, IConfiguration configuration, string kind)
        {
            _context = context;
            _folder = Path.GetFullPath(configuration[$"FileStorage:{kind}Folder"] ?? Path.Combine("App_Data", kind));
        }

        protected async Task<string> StoreAsync(string extension, byte[] data, Func<string, object> row, CancellationToken cancellationToken)
        {
            var fileName = Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.');
            Directory.CreateDirectory(_folder);
            await File.WriteAllBytesAsync(Path.Combine(_folder, fileName), data, cancellationToken);
            _context.Add(row(fileName));
            await _context.SaveChangesAsync(cancellationToken);
            return fileName;
        }

        public Task<byte[]> GetFileAsync(string fileName, CancellationToken cancellationToken = default) =>
            File.ReadAllBytesAsync(Path.Combine(_folder, Path.GetFileName(fileName)), cancellationToken);
    }

    public class FileImageService : FileStoreService, IFileImageService
    {
        public FileImageService(DataContext context, IConfiguration configuration) : base(context, configuration, "Image") { }

        public Task<string> UploadAsync(string originalFileName, string docExtension, byte[] fileData, long? size,
            string description = "", string createdById = "", CancellationToken cancellationToken = default) =>
            StoreAsync(docExtension, fileData, name => new FileImage
            {
                FileName = name, OriginalFileName = originalFileName, Extension = docExtension,
                Size = size, Description = description, CreatedById = createdById
            }, cancellationToken);
    }

    public class FileDocumentService : FileStoreService, IFileDocumentService
    {
        public FileDocumentService(DataContext context, IConfiguration configuration) : base(context, configuration, "Document") { }

        public Task<string> UploadAsync(string originalFileName, string docExtension, byte[] fileData, long? size,
            string description = "", string createdById = "", CancellationToken cancellationToken = default) =>
            StoreAsync(docExtension, fileData, name => new FileDocument
            {
                FileName = name, OriginalFileName = originalFileName, Extension = docExtension,
                Size = size, Description = description, CreatedById = createdById
            }, cancellationToken);
    }
}
