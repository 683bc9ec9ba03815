/*
 * Handles the MediatR query that returns a stored image's bytes by name. GetImageValidator
 * requires a non-empty ImageName. GetImageHandler passes the name to
 * IFileImageService.GetFileAsync and wraps the result in GetImageResult.
 */
using Application.Common.Services.FileImageManager;
using FluentValidation;
using MediatR;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Application.Features.FileImageManager.Queries;

public class GetImageResult
{
    public byte[]? Data { get; init; }
}
public class GetImageRequest : IRequest<GetImageResult>
{
    public string? ImageName { get; init; }
}
public class GetImageValidator : AbstractValidator<GetImageRequest>
{
    public GetImageValidator()
    {
        RuleFor(x => x.ImageName).NotEmpty();
    }
}
public class GetImageHandler : IRequestHandler<GetImageRequest, GetImageResult>
{
    private readonly IFileImageService _imageService;

    public GetImageHandler(IFileImageService imageService)
    {
        _imageService = imageService;
    }

    public async Task<GetImageResult> Handle(
        GetImageRequest request,
        CancellationToken cancellationToken)
    {
        var data =
            await _imageService.GetFileAsync(
                request.ImageName ?? "",
                cancellationToken);

        return new GetImageResult
        {
            Data = data
        };
    }
}
