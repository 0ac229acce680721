namespace Galvirel.Applications.PowerBlog.BlogObjects.Publishing
{
	/// <summary>
	/// What a queue item works on. The older and newer names of each kind share one value.
	/// </summary>
	public enum QueueItemClass
	{
		Plop = 0,
		PlopPublish = 0,
		Blog = 1,
		BlogPublish = 1,
		Article = 2,
		ArticlePost = 2
	}
}
