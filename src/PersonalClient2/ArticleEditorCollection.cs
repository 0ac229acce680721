/*
 * A typed list of ArticleEditor objects built on CollectionBase, reachable by position or by Id.
 * Each typed member forwards to the base List and casts on the way out. Lookup by Id scans from
 * the front and stops at the first match. The paired enumerator wraps the base list's enumerator,
 * so foreach yields ArticleEditor values.
 */
using System;
using System.Collections;
//======================================================================
// ArticleEditorCollection Stuff
//======================================================================
namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	[Serializable]
	public class ArticleEditorCollection : CollectionBase 
	{
		public ArticleEditorCollection() {}
		public ArticleEditorCollection(ArticleEditorCollection value) { this.AddRange(value); }
		public ArticleEditorCollection(ArticleEditor[] value) { this.AddRange(value); }

		public ArticleEditor this[int index] {
			get { return (ArticleEditor)List[index]; }
			set { List[index] = value; }
		}
		public ArticleEditor this[string id] {
			// Returns the first editor whose Id matches, or null when none does, including on an
			// empty collection.
			get { 
				for (int counter=0; counter<Count; counter++)
				{
					if (((ArticleEditor)List[counter]).Id == id)
						return (ArticleEditor)List[counter];
				}
				return null;
			}
			// Replacing by Id removes the first match and appends the new value at the end, so its
			// position changes: with A, B, C, setting B's Id gives A, C, then the new editor. An
			// unknown Id throws instead of adding.
			set { 
				for (int counter=0; counter<Count; counter++)
				{
					if (((ArticleEditor)List[counter]).Id == id)
					{
						List.RemoveAt(counter);
						List.Add(value);
						return;
					}
				}
				throw new IndexOutOfRangeException();
			}
		}

		public int Add(ArticleEditor value) { return List.Add(value); }
		public void AddRange(ArticleEditor[] value) { 
			for (int counter=0; counter<value.Length; counter++) 
				Add(value[counter]); 
		}
		public void AddRange(ArticleEditorCollection value)
		{ 
			for (int counter=0; counter<value.Count; counter++) 
				Add(value[counter]); 
		}
		public bool Contains(ArticleEditor value) { return List.Contains(value); }
		public void CopyTo(ArticleEditor[] array, int index) { List.CopyTo(array,index); }
		public int IndexOf(ArticleEditor value) { return List.IndexOf(value); }
		public void Insert(int index, ArticleEditor value) { List.Insert(index, value); }

		public ArticleEditorEnumerator GetEnumerator() { return new ArticleEditorEnumerator(this); }
		public void Remove(ArticleEditor value) { List.Remove(value); }
	}
	public class ArticleEditorEnumerator : IEnumerator	
	{
		private IEnumerator baseEnumerator;
		private IEnumerable temp;

		public ArticleEditorEnumerator(ArticleEditorCollection mappings) {
			// The cast reaches the base collection's own enumerator rather than this typed
			// GetEnumerator.
			temp = (IEnumerable)mappings;
			baseEnumerator = temp.GetEnumerator();
		}

		/// <summary>
		/// The typed Current casts each item, which is why foreach needs no cast.
		/// </summary>
		public ArticleEditor Current { get { return (ArticleEditor)baseEnumerator.Current; } }
		object IEnumerator.Current { get { return baseEnumerator.Current; } }

		public bool MoveNext() { return baseEnumerator.MoveNext(); }
		bool IEnumerator.MoveNext() { return baseEnumerator.MoveNext(); }

		public void Reset() { baseEnumerator.Reset(); }
		void IEnumerator.Reset() { baseEnumerator.Reset(); }
	}
}
