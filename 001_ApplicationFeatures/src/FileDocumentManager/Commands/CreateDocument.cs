/*
 * Handles the MediatR command that stores an uploaded document. CreateDocumentValidator requires a
 * file name, extension, data and size. CreateDocumentHandler passes the request fields to
 * IFileDocumentService.UploadAsync and returns the name that call produces in
 * CreateDocumentResult.
 */
using MediatR;
using Application.Common.Services.FileDocumentManager;
using FluentValidation;

namespace Application.Features.FileDocumentManager.Commands;

public class CreateDocumentResult
{
    public string DocumentName { get; init; } = default!;
}
public class CreateDocumentRequest : IRequest<CreateDocumentResult>
{
	public string? OriginalFileName { get; init; }
	public string? Extension { get; init; }
	public byte[]? Data { get; init; }
	public long? Size { get; init; }
	public string? CreatedById { get; init; }
	public string? Description { get; init; }
}
public class CreateDocumentValidator : AbstractValidator<CreateDocumentRequest>
{
	public CreateDocumentValidator()
	{
		RuleFor(x => x.OriginalFileName).NotEmpty();
		RuleFor(x => x.Extension).NotEmpty();
		RuleFor(x => x.Data).NotEmpty();
		// NotEmpty on a nullable long fails for both null and zero, so a zero size is rejected; on
		// Data it also rejects an empty array.
		RuleFor(x => x.Size).NotEmpty();
	}
}
public class CreateDocumentHandler : IRequestHandler<CreateDocumentRequest, CreateDocumentResult>
{
	private readonly IFileDocumentService _uploadDocument;

	public CreateDocumentHandler(IFileDocumentService uploadDocument)
	{
		_uploadDocument = uploadDocument;
	}

	public async Task<CreateDocumentResult> Handle(
		CreateDocumentRequest request,
		CancellationToken cancellationToken)
	{
		// The ! operators assume the validator's rules already held; Description and CreatedById
		// have no rules and are sent as empty strings when null.
		var documentName = await _uploadDocument.UploadAsync(
			request.OriginalFileName!,
			request.Extension!,
			request.Data!,
			request.Size,
			request.Description ?? "",
			request.CreatedById ?? "",
			cancellationToken);

		return new CreateDocumentResult
		{
			DocumentName = documentName
		};
	}
}
