using MediatR;
using Application.Common.Services.FileDocumentManager;

namespace Application.Features.FileDocumentManager.Commands;

public class CreateDocumentResult
{
    /// <summary>
    /// default! only silences the nullable warning, so the value stays null until it is set.
    /// </summary>
    public string DocumentName { get; init; } = default!;
}
/// <summary>
/// Carries the same nullable fields as CreateImageRequest.
/// </summary>
public class CreateDocumentRequest : IRequest<CreateDocumentResult>
{
	public string? OriginalFileName { get; init; }
	public string? Extension { get; init; }
	public byte[]? Data { get; init; }
	public long? Size { get; init; }
	public string? CreatedById { get; init; }
	public string? Description { get; init; }
}
