/*
 * Uploads and downloads of images and documents, both sent through MediatR. An upload reads the
 * whole form file into memory and sends a create request with its name, extension, size,
 * description and the caller's id. A download asks for the stored item by name and returns its
 * bytes as an attachment. Both controllers share the buffering helper on FileImageController.
 */
using Application.Features.FileDocumentManager.Commands;
using Application.Features.FileDocumentManager.Queries;
using Application.Features.FileImageManager.Commands;
using Application.Features.FileImageManager.Queries;
using MediatR;
using Microsoft.AspNetCore.Mvc;

namespace Valbero.WINTAP.Web.Controllers;

public class FileImageController(IMediator mediator) : ApiControllerBase
{
    [HttpPost]
    public async Task<CreateImageResult> Upload(IFormFile file, [FromForm] string? description) =>
        await mediator.Send(new CreateImageRequest
        {
            OriginalFileName = file.FileName, Extension = Path.GetExtension(file.FileName), Data = await Bytes(file),
            Size = file.Length, Description = description, CreatedById = CurrentUserId.ToString()
        });

    [HttpGet("{name}")]
    public async Task<IActionResult> Download(string name) =>
        File((await mediator.Send(new GetImageRequest { ImageName = name })).Data!, "application/octet-stream", name);

    /// <summary>
    /// Internal so that FileDocumentController can reuse it. The file is buffered whole: once in
    /// the stream, then again in the array that ToArray copies out.
    /// </summary>
    internal static async Task<byte[]> Bytes(IFormFile file)
    {
        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        return stream.ToArray();
    }
}

public class FileDocumentController(IMediator mediator) : ApiControllerBase
{
    [HttpPost]
    public async Task<CreateDocumentResult> Upload(IFormFile file, [FromForm] string? description) =>
        await mediator.Send(new CreateDocumentRequest
        {
            OriginalFileName = file.FileName, Extension = Path.GetExtension(file.FileName), Data = await FileImageController.Bytes(file),
            Size = file.Length, Description = description, CreatedById = CurrentUserId.ToString()
        });

    [HttpGet("{name}")]
    public async Task<IActionResult> Download(string name) =>
        File((await mediator.Send(new GetDocumentRequest { DocumentName = name })).Data!, "application/octet-stream", name);
}
