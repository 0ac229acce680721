namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// What a queue item does. PublishBlog and PublishPlop share one value.
	/// </summary>
	public enum QueueItemAction
	{
		PublishBlog = 0,
		PublishPlop = 0,
		PublishArticle = 1,
		UpdateArticle = 2
	}
}
