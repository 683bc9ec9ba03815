/*
 * Handles the MediatR command that stores an uploaded image, with the same shape as the document
 * command. CreateImageValidator requires a file name, extension, data and size. CreateImageHandler
 * forwards the fields to IFileImageService.UploadAsync and returns the produced name in
 * CreateImageResult.
 */
using Application.Common.Services.FileImageManager;
using FluentValidation;
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Application.Features.FileImageManager.Commands;

public class CreateImageResult
{
    public string ImageName { get; init; } = default!;
}
public class CreateImageRequest : IRequest<CreateImageResult>
{
    public string? OriginalFileName { get; init; }
    public string? Extension { get; init; }
    public byte[]? Data { get; init; }
    public long? Size { get; init; }
    public string? CreatedById { get; init; }
    public string? Description { get; init; }
}
public class CreateImageValidator : AbstractValidator<CreateImageRequest>
{
    public CreateImageValidator()
    {
        RuleFor(x => x.OriginalFileName).NotEmpty();
        RuleFor(x => x.Extension).NotEmpty();
        RuleFor(x => x.Data).NotEmpty();
        // Because NotEmpty treats the default value as empty, a null or zero Size fails, and so
        // does an empty Data array.
        RuleFor(x => x.Size).NotEmpty();
    }
}
public class CreateImageHandler : IRequestHandler<CreateImageRequest, CreateImageResult>
{
    private readonly IFileImageService _uploadImage;

    public CreateImageHandler(IFileImageService uploadImage)
    {
        _uploadImage = uploadImage;
    }

    public async Task<CreateImageResult> Handle(
        CreateImageRequest request,
        CancellationToken cancellationToken)
    {
        // All fields go to the service exactly as received, nulls included, whereas the document
        // handler replaces a null Description or CreatedById with an empty string.
        var imageName = await _uploadImage.UploadAsync(
            request.OriginalFileName,
            request.Extension,
            request.Data,
            request.Size,
            request.Description,
            request.CreatedById,
            cancellationToken);

        return new CreateImageResult
        {
            ImageName = imageName
        };
    }
}
