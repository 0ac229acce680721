namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	
	using System.Windows.Forms;


	using Galvirel.Applications.PowerBlog.BlogObjects;
	using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
	using Galvirel.Applications.PowerBlog.BlogObjects.Collections;

	/// <summary>
	/// Summary description for BlogTreeView.
	/// </summary>
	public class BlogTreeView : System.Windows.Forms.TreeView
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;



		#region private properties

		/// <summary>
		/// Hashtable used to store the smallicon TreeView imagelist index
		/// of each type of Plop.
		/// </summary>
		private System.Collections.Hashtable TypedIcons16;

		/// <summary>
		/// Loaded blogs collection. Formerly LoadedBlogs (Arraylist).
		/// </summary>
		private BlogCollection _loadedBlogs;

		#endregion



		#region constructors

		/// <summary>
		/// The icon cache and the blog collection are created before the handlers are attached, so
		/// a collection event can never reach a half-built control.
		/// </summary>
		public BlogTreeView()
		{
			TypedIcons16 = new Hashtable();

			_loadedBlogs = new BlogCollection();

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Any add, remove or reorder of loaded blogs, and any change of primary blog, rebuilds
			// the tree through UpdateTree.
			_loadedBlogs.CollectionChanged += new EventHandler(OpenBlogs_CollectionChanged);
			_loadedBlogs.PrimaryBlogChanged += new EventHandler(LoadedBlogs_PrimaryBlogChanged);
		}

		#endregion



		#region public events

		/// <summary>
		/// The public events only wrap these private delegates; they are raised only when at least
		/// one handler is attached.
		/// </summary>
		private EventHandler GeneralTreeUpdated;
		/// <summary>
		/// Raised after the tree has been updated. Main Form (BlogController) uses this
		/// to update the data grids and so on.
		/// </summary>
		public event System.EventHandler TreeUpdated
		{
			add
			{ 
				GeneralTreeUpdated += value;
			}
			remove
			{
				GeneralTreeUpdated -= value;
			}
		}

		private Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventHandler BlogNameChangedHandler;
		public event Galvirel.Applications.PowerBlog.BlogObjects.BasicBlogEventHandler BlogNameChanged
		{
			add
			{ BlogNameChangedHandler += value; }
			remove
			{ BlogNameChangedHandler -= value; }
		}

		#endregion



		#region _loadedBlogs collection manipulation event handlers

		/// <summary>
		/// Whenever the blog collection changes, this is called.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OpenBlogs_CollectionChanged(object sender, EventArgs e)
		{ UpdateTree(); }

		#endregion



		#region constructors

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Font = new Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
		}
		#endregion



		#region loaded blogs handling

		public BlogCollection LoadedBlogs
		{ get { return _loadedBlogs; } }

		/// <summary>
		/// A blog already loaded with the same Id and the same SourceFile is returned in place of
		/// the argument. The SettingChanged handler is then attached only to newly added blogs, so
		/// it is never attached twice.
		/// </summary>
		public Blog AddBlog(Blog blog)
		{
			try
			{
				for(int i = 0; i < LoadedBlogs.Count; i++)
				{
					if(LoadedBlogs[i].Id == blog.Id && LoadedBlogs[i].SourceFile == blog.SourceFile)
						return LoadedBlogs[i];
				}
	
				LoadedBlogs.Add(blog);
					
				blog.SettingChanged += new StringModifiedEventHandler(Blog_SettingChanged);
			}
			catch(Exception ex)
			{
				// Errors are shown to the user and not rethrown; the argument is still returned.
				App.ShowErrorMessage(ex);
			}

			return blog;
		}


		/// <summary>
		/// Returns null when the Blog constructor throws. When an equal blog (same Id and
		/// SourceFile) is already loaded, the existing instance is returned and the one just read
		/// is dropped.
		/// </summary>
		public Blog LoadBlog(string blogFile)
		{
			Blog loadedBlog = null;
			try
			{
				loadedBlog = new Blog(blogFile);
				
				for(int i = 0; i < LoadedBlogs.Count; i++)
				{
					if(LoadedBlogs[i].Id == loadedBlog.Id && LoadedBlogs[i].SourceFile == loadedBlog.SourceFile)
						return LoadedBlogs[i];
				}
		
				LoadedBlogs.Add(loadedBlog);
					
				loadedBlog.SettingChanged += new StringModifiedEventHandler(Blog_SettingChanged);
			}
			catch(Exception ex)
			{
				App.ShowErrorMessage(ex);
			}

			return loadedBlog;
		}


		public Blog PrimaryBlog
		{
			get
			{ return LoadedBlogs.PrimaryBlog; }
			set
			{ LoadedBlogs.PrimaryBlog = value;	}
		}

		#endregion



		#region various other methods


		/// <summary>
		/// Brings the top-level nodes in line with LoadedBlogs by position. A node whose tag does
		/// not match the blog at that index has a fresh node inserted in front of it. The displaced
		/// nodes move down and are cut off by the tail trim below. For example, blogs [A, C]
		/// against nodes [A, B] give [A, C, B], then [A, C].
		/// </summary>
		public void UpdateTree()
		{ 
			ArrayList addedNodes = new ArrayList();

			for(int blogIndex = 0; blogIndex < LoadedBlogs.Count; ++blogIndex)
			{
				// see if the blog matches this treeview node
				Blog blog = LoadedBlogs[blogIndex];

				// add node whether exists or not which might happen
				// with a new blog
				if(Nodes.Count <= blogIndex)
				{  
					TreeNode createdNode = CreateBlogNode(blog); 
					Nodes.Insert(blogIndex, createdNode);
					addedNodes.Add(createdNode);
				}

				// Tags follow the rule "<Id>__<KIND>", and every lookup in this class relies on
				// it. The Is...Node tests compare only the suffix, and the ...FromNode methods
				// strip it to recover the Id.
				if(Nodes[blogIndex].Tag.ToString() != blog.Id + "__BLOG")
				{ 
					TreeNode createdNode = CreateBlogNode(blog); 
					Nodes.Insert(blogIndex, createdNode);
					addedNodes.Add(createdNode);
				}
			} 

			// if LoadedBlogs has been resized, need to remove nodes
			// this implementation is lazy, but there won't ever be
			// many nodes (even a hundred would be rare case)
			while(Nodes.Count > LoadedBlogs.Count)
			{
				// The trim must come after the insert loop, because inserted nodes push stale ones
				// toward the end.
				Nodes.RemoveAt(Nodes.Count - 1);
			} 

			// The font is set again on every pass, so only the primary blog's node is bold.
			for(int nodeIndex = 0; nodeIndex < Nodes.Count; ++nodeIndex)
			{
				// check for proper structure
				if(IsBlogNode(Nodes[nodeIndex]))
				{
					Blog blog = BlogFromNode(Nodes[nodeIndex]);

					// font reset
					if(blog == PrimaryBlog && !Nodes[nodeIndex].NodeFont.Bold)
						Nodes[nodeIndex].NodeFont = new Font(Font, FontStyle.Bold);
					else if(blog != PrimaryBlog && Nodes[nodeIndex].NodeFont.Bold)
						Nodes[nodeIndex].NodeFont = new Font(Font, FontStyle.Regular);

					// Manage this blog's plops
					bool changedPlops = CheckBlogPlopsNode(Nodes[nodeIndex]);
				}
			}
	
			// Expand new nodes.
			for(int nodeIndex = 0; nodeIndex < addedNodes.Count; ++nodeIndex)
			{ 
				((TreeNode)addedNodes[nodeIndex]).Expand();
			}

			// After update, raise event.
			if(GeneralTreeUpdated != null)
				GeneralTreeUpdated(this, new System.EventArgs());

			// Finally, reset all names, incase new blog names came through
			for(int nodeIndex = 0; nodeIndex < Nodes.Count; ++nodeIndex)
			{
				// This runs after TreeUpdated is raised, so handlers of that event still see the
				// old node texts.
				Blog blog = BlogFromNode(Nodes[nodeIndex]);
				ResetBlogNodeText(Nodes[nodeIndex], blog, blog.Name);
			}
		} 

	
		public bool IsArticlesTypeNode(TreeNode node)
		{
			return IsArticlesNode(node) || IsDeletedArticlesNode(node);
		}


		/// <summary>
		/// A tag shorter than the suffix makes Substring throw, and the catch turns that into a
		/// plain false.
		/// </summary>
		public bool IsArticlesNode(TreeNode node)
		{
			if(node == null)
				return false;
			string t = node.Tag.ToString(); 
			string suffix = "";
			try	{ suffix = t.Substring(t.Length - 10); } catch{}
			if(suffix == "__ARTICLES")
				return true;
			return false;
		}

		public bool IsDeletedArticlesNode(TreeNode node)
		{
			if(node == null)
				return false;
			string t = node.Tag.ToString(); 
			string suffix = "";
			try	{ suffix = t.Substring(t.Length - 17); } catch{}
			if(suffix == "__DELETEDARTICLES")
				return true;
			return false;
		}

		/// <summary>
		/// Only the last 6 characters are compared. A "__PLOPS" tag ends in "_PLOPS", so it never
		/// passes as "__BLOG", and "__PLOP" is not confused with "__PLOPS" in the same way.
		/// </summary>
		public bool IsBlogNode(TreeNode node)
		{
			if(node == null)
				return false;
			string t = node.Tag.ToString(); 
			string suffix = "";
			try	{ suffix = t.Substring(t.Length - 6); } catch{}
			if(suffix == "__BLOG")
				return true;
			return false;
		}

		/// <summary>
		/// This test and the ones below have no length guard. A tag shorter than the suffix throws
		/// ArgumentOutOfRangeException here instead of returning false.
		/// </summary>
		public bool IsPlopsNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(node.Tag.ToString().Substring(node.Tag.ToString().Length - 7) == "__PLOPS")
				return true;
			return false;
		}

		public bool IsPlopNode(TreeNode node)
		{
			if(node == null)
				return false;
			// "x__PLOPS" ends in "_PLOPS", not "__PLOP", so the plops container never counts as a
			// single plop node. "__TEMPLATE" and "__SCRIPT" work the same way against their plural
			// forms.
			if(node.Tag.ToString().Substring(node.Tag.ToString().Length - 6) == "__PLOP")
				return true;
			return false;
		}

		public bool IsTemplatesNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(node.Tag.ToString().Substring(node.Tag.ToString().Length - 11) == "__TEMPLATES")
				return true;
			return false;
		}

		public bool IsTemplateNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(node.Tag.ToString().Substring(node.Tag.ToString().Length - 10) == "__TEMPLATE")
				return true;
			return false;
		}

		/// <summary>
		/// A templates node only counts when its parent is a plop node. Scripts and templates nodes
		/// exist nowhere else in this tree.
		/// </summary>
		public bool IsPlopTemplatesNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(IsTemplatesNode(node) && IsPlopNode(node.Parent))
				return true;
			return false;
		}

		public bool IsPlopTemplateNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(IsTemplateNode(node) && IsPlopTemplatesNode(node.Parent))
				return true;
			return false;
		}

		public bool IsScriptsNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(node.Tag.ToString().Substring(node.Tag.ToString().Length - 9) == "__SCRIPTS")
				return true;
			return false;
		}

		public bool IsScriptNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(node.Tag.ToString().Substring(node.Tag.ToString().Length - 8) == "__SCRIPT")
				return true;
			return false;
		}

		public bool IsPlopScriptsNode(TreeNode node)
		{
			if(node == null)
				return false;
			if(IsScriptsNode(node) && IsPlopNode(node.Parent))
				return true;
			return false;
		}

		public bool IsPlopScriptNode(TreeNode node)
		{
			if(IsScriptNode(node) && IsPlopScriptsNode(node.Parent))
				return true;
			return false;
		}

		/// <summary>
		/// Returns false only when the node maps to no loaded blog. Otherwise it creates the plops
		/// node if it is missing and aligns its children with blog.Plops by position, the same way
		/// UpdateTree aligns blogs.
		/// </summary>
		public bool CheckBlogPlopsNode(TreeNode blogNode)
		{
			ArrayList addedNodes = new ArrayList();

			Blog blog = BlogFromNode(blogNode);
			if(blog == null)
				return false;

			// First get the node for the plops
			TreeNode plopsNode = null;
			for(int nodeIndex = 0; nodeIndex < blogNode.Nodes.Count; ++nodeIndex)
			{
				TreeNode node = blogNode.Nodes[nodeIndex];
				// The length check comes first so Substring cannot throw on short tags such as an
				// Id with no suffix.
				if(node.Tag.ToString().Length >= 7 
					&& node.Tag.ToString().Substring(node.Tag.ToString().Length - 7) == "__PLOPS")
				{
					plopsNode = node;
					break;
				}
			}

			// nay? We gotta make it.
			if(plopsNode == null)
			{ 
				plopsNode = CreatePlopsNode(blog);
				blogNode.Nodes.Add(plopsNode);
			}

			// Check the plops under this node's blog.
			for(int plopIndex = 0; plopIndex < blog.Plops.Count; ++plopIndex)
			{
				// see if the plop matches this treeview node
				Plop plop = blog.Plops[plopIndex];
	
				// add node whether exists or not which might happen
				// with a new blog
				if(plopsNode.Nodes.Count <= plopIndex)
				{
					TreeNode createdNode = CreatePlopNode(plop);
					plopsNode.Nodes.Insert(plopIndex, createdNode);
					addedNodes.Add(createdNode);
				}

				// is this a different ID than we have showing? if so, insert this plop instead.
				if(plopsNode.Nodes[plopIndex].Tag.ToString() != plop.Id + "__PLOP")
				{
					TreeNode createdNode = CreatePlopNode(plop);
					plopsNode.Nodes.Insert(plopIndex, createdNode);
				}

				// When the plop cannot be resolved, its node is removed. The index then steps back
				// so the node that slid into this slot is checked on the next pass.
				if(!CheckBlogPlopNode(plopsNode.Nodes[plopIndex]))
				{
					// remove this node.
					plopsNode.Nodes.RemoveAt(plopIndex);
					plopIndex--;
				}
			}

			// if Plops has been resized, need to remove nodes
			// this implementation is lazy, but there won't ever be
			// many nodes (even a hundred would be rare case)
			while(plopsNode.Nodes.Count > blog.Plops.Count)
			{
				plopsNode.Nodes.RemoveAt(plopsNode.Nodes.Count - 1);
			} 

			for(int i = 0; i < addedNodes.Count; ++i)
			{
			}

			return true;
		}

		/// <summary>
		/// Returns false when the node does not map to a plop, and the caller then removes the
		/// node. Otherwise this refreshes the text and rebuilds the Templates and Scripts children
		/// by position.
		/// </summary>
		public bool CheckBlogPlopNode(TreeNode plopNode)
		{    
			bool newTmpl = false, newScr = false;

			Plop plop = PlopFromNode(plopNode);

			if(plop == null)
				return false;

			plopNode.Text = plop.Name;

			plop.SettingChanged -= new StringModifiedEventHandler(Plop_SettingChanged);
			plop.SettingChanged += new StringModifiedEventHandler(Plop_SettingChanged);

			// First get the node for the templates
			TreeNode templatesNode = null;
			for(int nodeIndex = 0; nodeIndex < plopNode.Nodes.Count; ++nodeIndex)
			{
				TreeNode node = plopNode.Nodes[nodeIndex];
				if(node.Tag.ToString().Length >= 11 
					&& node.Tag.ToString().Substring(node.Tag.ToString().Length - 11) == "__TEMPLATES")
				{
					templatesNode = node;
					break;
				}
			}

			// nay? We gotta make it.
			if(templatesNode == null)
			{ 
				templatesNode = CreatePlopTemplatesNode(plop);
				plopNode.Nodes.Add(templatesNode);
			}

			// Check the templates for this node
			for(int tmplIndex = 0; tmplIndex < plop.Templates.Count; ++tmplIndex)
			{
				// see if the template matches this treeview node
				Template tmpl = plop.Templates[tmplIndex];

				if(templatesNode.Nodes.Count <= tmplIndex)
					templatesNode.Nodes.Insert(tmplIndex, CreatePlopTemplateNode(tmpl));

				// is this a different ID than we have showing? if so, insert this template instead.
				if(templatesNode.Nodes[tmplIndex].Tag.ToString() != tmpl.Id + "__TEMPLATE")
				{ 
					TreeNode template = CreatePlopTemplateNode(tmpl); 
					templatesNode.Nodes.Insert(tmplIndex, template);
				}
			} 

			// if Templates has been resized, need to remove nodes
			// this implementation is lazy, but there won't ever be
			// many nodes (even a hundred would be rare case)
			while(templatesNode.Nodes.Count > plop.Templates.Count)
			{
				templatesNode.Nodes.RemoveAt(templatesNode.Nodes.Count - 1);
			} 


			// First get the node for the scripts
			TreeNode scriptsNode = null;
			for(int nodeIndex = 0; nodeIndex < plopNode.Nodes.Count; ++nodeIndex)
			{
				// see if the script matches this treeview node
				TreeNode node = plopNode.Nodes[nodeIndex];
				if(node.Tag.ToString().Length >= 9 
					&& node.Tag.ToString().Substring(node.Tag.ToString().Length - 9) == "__SCRIPTS")
				{
					scriptsNode = node;
					break;
				}
			}

			// nay? We gotta make it.
			if(scriptsNode == null)
			{ 
				scriptsNode = CreatePlopScriptsNode(plop);
				plopNode.Nodes.Add(scriptsNode);
			}

			// Check the scripts for this node
			for(int scrIndex = 0; scrIndex < plop.Scripts.Count; ++scrIndex)
			{
				// see if the script matches this treeview node
				Script scr = plop.Scripts[scrIndex];

				if(scriptsNode.Nodes.Count <= scrIndex)
					scriptsNode.Nodes.Insert(scrIndex, CreateScriptNode(scr));

				// is this a different ID than we have showing? if so, insert this script instead.
				if(scriptsNode.Nodes[scrIndex].Tag.ToString() != scr.Id + "__SCRIPT")
				{ 
					TreeNode script = CreateScriptNode(scr); 
					scriptsNode.Nodes.Insert(scrIndex, script);
				}
			} 

			// if Scripts has been resized, need to remove nodes
			// this implementation is lazy, but there won't ever be
			// many nodes (even a hundred would be rare case)
			while(scriptsNode.Nodes.Count > plop.Scripts.Count)
			{
				scriptsNode.Nodes.RemoveAt(scriptsNode.Nodes.Count - 1);
			} 

			// now finally, expand whichever nodes we just added
			if(newTmpl)
			{
				templatesNode.EnsureVisible();
				templatesNode.Expand();
			}
			if(newScr)
			{
				scriptsNode.EnsureVisible();
				scriptsNode.Expand();
			}

			return true; 
		}

		#endregion



		#region micro treenode methods, mostly for blog nodes

		private TreeNode CreateBlogNode(Blog blog)
		{
			// The image indexes refer to entries in the assigned ImageList.
			TreeNode node = new TreeNode(blog.Name, MainForm.ICON_BLOG_CLOSED, MainForm.ICON_BLOG_OPEN);
			if(blog == LoadedBlogs.PrimaryBlog)
				node.NodeFont = new Font(Font, FontStyle.Bold);
			else
				node.NodeFont = new Font(Font, FontStyle.Regular);
			// The suffix is applied after the text, so the ResetBlogNodeText call can append the
			// file name.
			node.Tag = blog.Id + "__BLOG"; 
			ResetBlogNodeText(node, blog, blog.Name); 

			// manage articles
			TreeNode articles = new TreeNode("Articles", 26, 26);
			articles.Tag = blog.Id + "__ARTICLES";
			articles.NodeFont = new Font(Font, FontStyle.Regular);
			node.Nodes.Add(articles);
			TreeNode deletedArticles = new TreeNode("Deleted Articles", 63, 63);
			deletedArticles.Tag = blog.Id + "__DELETEDARTICLES";
			deletedArticles.NodeFont = new Font(Font, FontStyle.Regular);
			node.Nodes.Add(deletedArticles);

			// manage plops
			node.Nodes.Add(CreatePlopsNode(blog));

			return node;
		}

		/// <summary>
		/// The selection is left unchanged when no node carries this blog's tag.
		/// </summary>
		public void SelectBlogNode(Blog blog)
		{
			for(int i = 0; i < this.Nodes.Count; i++)
			{
				if(this.Nodes[i].Tag.ToString() == blog.Id + "__BLOG")
				{
					this.SelectedNode = this.Nodes[i];
					break;
				}
			}
		}

		private void ResetBlogNodeText(TreeNode node, Blog blog, String blogName)
		{ 
			// The file name follows the name only when the file exists. For example,
			// "C:\blogs\my.blog" shows as "Name [my.blog]".
			if(blog.SourceFile != "" && File.Exists(blog.SourceFile)) 
				node.Text = blogName + " [" + Path.GetFileName(blog.SourceFile) + "]";
			else
				node.Text = blogName;
		}

		/// <summary>
		/// Does nothing when the blog has no node in the tree.
		/// </summary>
		public void ResetBlogNodeText(Blog blog, String blogName)
		{
			bool foundNode = false;
			int i = 0; 
			for(; i < this.Nodes.Count; i++)
			{
				if(this.Nodes[i].Tag.ToString() == blog.Id + "__BLOG")
				{
					foundNode = true;
					break;
				}
			}

			if(!foundNode)
				return;
			
			TreeNode blogNode = Nodes[i];

			ResetBlogNodeText(blogNode, blog, blogName);
		}

		private void Blog_SettingChanged(object sender, StringModifiedEventArgs e)
		{
			// Only a "Name" change is handled. The node text is updated first, and then
			// BlogNameChanged is passed on with the new value.
			switch(e.Name)
			{
				case "Name":
					ResetBlogNodeText(((Blog)sender), e.NewValue);
					if(BlogNameChangedHandler != null)
						BlogNameChangedHandler(this, new BasicBlogEventArgs(((Blog)sender), "Name", e.NewValue));
					break;
			}
		}

		#endregion



		#region plop micro nodes

		private TreeNode CreatePlopsNode(Blog blog)
		{
			TreeNode node = new TreeNode("Plops", 39, 39);
			node.NodeFont = new Font(Font, FontStyle.Regular);
			node.Tag = blog.Id + "__PLOPS";

			for(int i = 0; i < blog.Plops.Count; i++)
			{
				TreeNode plopNode = CreatePlopNode(blog.Plops[i]);
				node.Nodes.Add(plopNode);
			}

			// A list change rebuilds the whole tree, not just this node.
			blog.Plops.PlopListChanged -= new EventHandler(Plops_PlopListChanged);
			blog.Plops.PlopListChanged += new EventHandler(Plops_PlopListChanged);

			return node;
		}

		private TreeNode CreatePlopNode(Plop plop)
		{
			// Each Plop type adds its Icon16 to the ImageList once, and later plops of that type
			// reuse the cached index. With 64 images already present, the first plop of a new type
			// gets index 64.
			int typedImageIndex = -1;
			if(TypedIcons16[plop.GetType()] == null)
			{
				lock(ImageList)
				{
					ImageList.Images.Add(plop.Icon16);
					typedImageIndex = ImageList.Images.Count - 1;
				}
				TypedIcons16.Add(plop.GetType(), typedImageIndex);
			}
			else
				typedImageIndex = (int)TypedIcons16[plop.GetType()];

			// The plop node holds scripts first and then templates.
			TreeNode node = new TreeNode(plop.Name, typedImageIndex, typedImageIndex);
			node.NodeFont = new Font(Font, FontStyle.Regular);
			node.Tag = plop.Id + "__PLOP";
			node.Nodes.Add(CreatePlopScriptsNode(plop));
			node.Nodes.Add(CreatePlopTemplatesNode(plop));

			return node;
		}

		private TreeNode CreatePlopScriptsNode(Plop plop)
		{
			TreeNode node = new TreeNode("Scripts", 56, 56);
			node.NodeFont = new Font(Font, FontStyle.Regular);
			node.Tag = plop.Id + "__SCRIPTS";

			for(int i = 0; i < plop.Scripts.Count; i++)
			{
				PlopScript scr = plop.Scripts[i];
				TreeNode scrNode = CreateScriptNode(scr);
				node.Nodes.Add(scrNode);
			}

			return node;
		}

		private TreeNode CreateScriptNode(Script scr)
		{
			// Script and template nodes show their Id as text, because these classes have no
			// display name.
			TreeNode node = new TreeNode(scr.Id, 15, 15);
			node.NodeFont = new Font(Font, FontStyle.Regular);
			node.Tag = scr.Id + "__SCRIPT";

			return node;
		}

		private TreeNode CreatePlopTemplatesNode(Plop plop)
		{
			TreeNode node = new TreeNode("Templates", 55, 55);
			node.NodeFont = new Font(Font, FontStyle.Regular);
			node.Tag = plop.Id + "__TEMPLATES";

			for(int i = 0; i < plop.Templates.Count; i++)
			{
				Template tmpl = plop.Templates[i];
				TreeNode tmplNode = CreatePlopTemplateNode(tmpl);
				node.Nodes.Add(tmplNode);
			}

			return node;
		}

		private TreeNode CreatePlopTemplateNode(Template tmpl)
		{
			TreeNode node = new TreeNode(tmpl.Id, 60, 60);
			node.NodeFont = new Font(Font, FontStyle.Regular);
			node.Tag = tmpl.Id + "__TEMPLATE";

			return node;
		}

		#endregion



		#region node navigation methods

		/// <summary>
		/// Walks up at most 20 parents to reach a blog node. Going past the root sends null into
		/// IsBlogNode, which returns false. After that, the next null Parent throws and lands in
		/// the catch.
		/// </summary>
		public Blog BlogFromNode(TreeNode node)
		{
			if(!IsBlogNode(node))
			{
				try
				{ 
					for(int i = 0; i < 20; ++i)
					{
						node = node.Parent;
						if(IsBlogNode(node))
						{ 
							break;
						}
					} 
				}
				catch
				{ 
					MessageBox.Show("Ouch. Invalid BlogTree node tree!", "Error");
					throw new Exception("Invalid BlogTree node tree");
				}
			}

			if(! IsBlogNode(node))
			{ 
				MessageBox.Show("Ouch. BlogTreeBlog failed.", "Error");
				throw new Exception("Node isn't a blog tree blog, couldn't nav up enough.");
			}
			string nodename = node.Tag.ToString(); 

			try
			{
				// This strips the 6-character "__BLOG" suffix to get the Id, and returns null when
				// the collection lookup throws.
				return LoadedBlogs[nodename.Substring(0, nodename.Length - 6)] as Blog;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Climbs from a script or template node, or from their container, up to the plop node. The
		/// Id is the tag minus 6 characters ("__PLOP"), and any failure along the way gives null.
		/// </summary>
		public Plop PlopFromNode(TreeNode plopNode)
		{
			try
			{ 
				if(IsPlopTemplateNode(plopNode) || IsPlopScriptNode(plopNode))
					plopNode = plopNode.Parent.Parent;
				if(IsPlopTemplatesNode(plopNode) || IsScriptsNode(plopNode))
					plopNode = plopNode.Parent;

				if(IsPlopNode(plopNode))
				{
					Blog blog = BlogFromNode(plopNode);
					return blog.Plops[plopNode.Tag.ToString().Substring(0, plopNode.Tag.ToString().Length - 6)];
				}
			}
			catch
			{
			}	

			return null;
		}

		public PlopTemplateList TemplatesFromNode(TreeNode tmplNode)
		{
			try
			{
				if(IsPlopTemplateNode(tmplNode))
					tmplNode = tmplNode.Parent;

				if(IsPlopTemplatesNode(tmplNode))
				{
					Plop plop = PlopFromNode(tmplNode);
					return plop.Templates;
				}
			}
			catch
			{
			}	

			return null;
		}

		public Template TemplateFromNode(TreeNode tmplNode)
		{
			try
			{
				if(IsPlopTemplateNode(tmplNode))
				{
					Plop plop = PlopFromNode(tmplNode);
					string templateName = tmplNode.Tag.ToString();
					// This strips the 10 characters of "__TEMPLATE".
					templateName = templateName.Substring(0, templateName.Length - 10);
					return plop.Templates[templateName];
				}
			}
			catch
			{
			}	

			return null;
		}

		public PlopScriptList PlopScriptsFromNode(TreeNode scrNode)
		{
			try
			{
				if(IsPlopScriptNode(scrNode))
					scrNode = scrNode.Parent;

				if(IsScriptsNode(scrNode))
				{
					Plop plop = PlopFromNode(scrNode);
					return plop.Scripts;
				}
			}
			catch
			{
			}	

			return null;
		}

		public Script ScriptFromNode(TreeNode scrNode)
		{
			try
			{
				if(IsPlopScriptNode(scrNode))
				{
					Plop plop = PlopFromNode(scrNode);
					string scriptName = scrNode.Tag.ToString();
					// This strips the 8 characters of "__SCRIPT".
					scriptName = scriptName.Substring(0, scriptName.Length - 8);
					return plop.Scripts[scriptName];
				}
			}
			catch
			{
			}	

			return null;
		}

		private void Plops_PlopListChanged(object sender, System.EventArgs e)
		{
			UpdateTree();
		}

		private void Plop_SettingChanged(object sender, StringModifiedEventArgs e)
		{
			Plop plop = (Plop)sender;
			// Only the "plopName" setting updates the tree text.
			if(e.Name == "plopName")
			{
				TreeNode node = FindPlopNode(plop);
				if(node != null)
					node.Text = e.NewValue;
			}
		}

		/// <summary>
		/// Looks for the plop under its owner blog's "__PLOPS" node. Returns null when no node
		/// carries the plop's tag.
		/// </summary>
		public TreeNode FindPlopNode(Plop plop)
		{
			TreeNode node = null;
			for(int i = 0; i < this.Nodes.Count; i++)
			{
				if(this.Nodes[i].Tag.ToString() == plop.OwnerBlog.Id + "__BLOG")
				{
					node = this.Nodes[i];
					break;
				}
			}
			if(node == null)
				return null;
				
			for(int i = 0; i < node.Nodes.Count; i++)
			{
				if(node.Nodes[i].Tag.ToString() == plop.OwnerBlog.Id + "__PLOPS")
					node = node.Nodes[i];
			}

			for(int i = 0; i < node.Nodes.Count; i++)
			{
				if(node.Nodes[i].Tag.ToString() == plop.Id + "__PLOP")
					return node.Nodes[i];
			}
		
			return null;
		}
		#endregion

		private void LoadedBlogs_PrimaryBlogChanged(object sender, EventArgs e)
		{ UpdateTree(); }
	}
}
