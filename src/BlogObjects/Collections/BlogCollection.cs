/*
 * Wraps a List<T> in three classes: blogs with a primary-blog marker, a blog's articles, and a
 * blog's plops. Integer indexes out of range and ids that match nothing give null rather than an
 * exception. Enumeration walks a snapshot array, so a caller may change a collection while looping
 * over it. BlogCollection and PlopList raise a change event after each mutation. PlopList also
 * detaches a removed plop's XML node, tells its owning blog, and marks that blog dirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Galvirel.Applications.PowerBlog.BlogObjects.Collections
{
	/// <summary>A list of blogs with a primary-blog marker.</summary>
	public class BlogCollection : IEnumerable
	{
		private List<Blog> list = new List<Blog>();
		private Blog primaryBlog;

		public event EventHandler CollectionChanged;
		public event EventHandler PrimaryBlogChanged;

		public BlogCollection()
		{
		}

		public BlogCollection(Blog[] blogs)
		{
			// Fills the list without raising CollectionChanged, since no handler can be attached
			// yet.
			list.AddRange(blogs);
		}

		public int Count { get { return list.Count; } }

		public Blog this[int index]
		{
			get { return index < 0 || index >= list.Count ? null : list[index]; }
		}

		public Blog this[string blogId]
		{
			// Returns the first blog whose Id equals blogId. With duplicate ids, only the earliest
			// can be reached.
			get { return list.Find(b => b.Id == blogId); }
		}

		public Blog PrimaryBlog
		{
			get { return primaryBlog; }
			set
			{
				// Assigns even when the value is unchanged, so PrimaryBlogChanged fires on every
				// set. The blog need not be in the list.
				primaryBlog = value;
				if (PrimaryBlogChanged != null) PrimaryBlogChanged(this, EventArgs.Empty);
			}
		}

		public int Add(Blog blog)
		{
			if (blog == null) throw new ArgumentNullException("blog");
			list.Add(blog);
			OnChanged();
			// The new blog's index is the last slot, because Add appends.
			return list.Count - 1;
		}

		public void Remove(Blog blog)
		{
			if (list.Remove(blog)) OnChanged();
		}

		public void RemoveAt(int index)
		{
			// Unlike the indexer, an out-of-range index throws here, before any event is raised.
			list.RemoveAt(index);
			OnChanged();
		}

		public void Clear()
		{
			list.Clear();
			OnChanged();
		}

		public IEnumerator GetEnumerator()
		{
			return list.ToArray().GetEnumerator();
		}

		private void OnChanged()
		{
			if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>A blog's articles, in file order; indexers give null for a missing id or index.</summary>
	public class ArticleCollection : IEnumerable
	{
		private List<Article> list;

		internal ArticleCollection(List<Article> list)
		{
			// Keeps the caller's list itself, so later changes the caller makes to it show through
			// here.
			this.list = list;
		}

		public int Count { get { return list.Count; } }

		public Article this[int index]
		{
			get { return index < 0 || index >= list.Count ? null : list[index]; }
		}

		public Article this[string articleId]
		{
			get { return list.Find(a => a.Id == articleId); }
		}

		public Article[] ToTruncatedArray(int n)
		{
			// Clamps n into 0..Count. For 5 articles, n = -2 gives none, n = 3 gives the first
			// three, and n = 9 gives all five.
			return list.GetRange(0, Math.Min(Math.Max(n, 0), list.Count)).ToArray();
		}

		public Article[] ToArray()
		{
			return list.ToArray();
		}

		public IEnumerator GetEnumerator()
		{
			return list.ToArray().GetEnumerator();
		}
	}

	/// <summary>A blog's plops; the string indexer looks up Plop.Id.</summary>
	public class PlopList : IEnumerable
	{
		private List<Publishing.Plop> list = new List<Publishing.Plop>();
		private Blog owner;

		public event EventHandler PlopListChanged;

		internal PlopList(Blog owner)
		{
			this.owner = owner;
		}

		public int Count { get { return list.Count; } }

		public Publishing.Plop this[int index]
		{
			get { return index < 0 || index >= list.Count ? null : list[index]; }
		}

		public Publishing.Plop this[string plopId]
		{
			get { return list.Find(p => p.Id == plopId); }
		}

		internal void Add(Publishing.Plop plop)
		{
			list.Add(plop);
			OnChanged();
		}

		public void Remove(Publishing.Plop plop)
		{
			if (!list.Remove(plop)) return;
			// Detaches the plop's element from its XML parent, if it still has one, before the
			// owner is told.
			if (plop.PlopNode.ParentNode != null) plop.PlopNode.ParentNode.RemoveChild(plop.PlopNode);
			owner.PlopRemoved(plop);
			OnChanged();
		}

		public IEnumerator GetEnumerator()
		{
			return list.ToArray().GetEnumerator();
		}

		private void OnChanged()
		{
			// Every add or remove marks the owning blog dirty. The event's sender is that blog,
			// not this list.
			owner.Dirty = true;
			if (PlopListChanged != null) PlopListChanged(owner, EventArgs.Empty);
		}
	}
}
