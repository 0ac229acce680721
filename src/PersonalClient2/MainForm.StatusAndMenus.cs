/*
 * Runs the main window's status bar, toolbar sizing and main-menu commands. Status changes go
 * through a five-slot history in CurrentStatus and RevertStatus, and each change calls
 * StatusbarTicker_Tick, which redraws the date and time, a spaced-out status name and a status
 * icon. TempStatusText shows short-lived text, such as a hovered menu item's description, and
 * keeps the earlier text in RealStatusText until mouse movement over the form calls
 * ResetStatusText to bring it back. ConfigMenu builds the menu from an embedded XML resource and
 * then calls click handlers so that checkable items match the saved user view settings. Most other
 * handlers forward to form methods for the selected blog, plop, article or tab, and the import
 * helpers attach progress handlers to a plop only while one import runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Xml;
using Galvirel.Applications.Util.Menuing;
using Galvirel.Applications.PowerBlog.BlogObjects;
using Galvirel.Applications.PowerBlog.BlogObjects.Publishing;
using Galvirel.Applications.PowerBlog.Controls;
using LogLevel = Galvirel.Applications.PowerBlog.BlogObjects.Util.LogLevel;
using LogEventSeverity = Galvirel.Applications.PowerBlog.BlogObjects.Util.LogEventSeverity;

namespace Galvirel.Applications.PowerBlog.PersonalClient2
{
  /// <summary>
  /// Main U/I form that represents an aggregation of all manageable blog
  /// objects.
  /// </summary>
  public partial class MainForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Wires the form and its main child controls to one mouse-move path, so moving the pointer
    /// over any of them restores the saved status text.
    /// </summary>
    private void AddMouseMoveEventHandlers ()
    {
      this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
      this.BlogTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormControls_MouseMove);
      this.BlogTitleArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormControls_MouseMove);
      this.MainToolbar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormControls_MouseMove);
      this.BlogTree.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormControls_MouseMove);
      this.ViewTabs.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormControls_MouseMove);
      this.txtLog.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormControls_MouseMove);
      this.sbStatusBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainFormControls_MouseMove);
    }

    /// <summary>
    /// The coordinates are ignored. Any movement brings back the text saved by TempStatusText,
    /// which clears temporary text such as a menu description.
    /// </summary>
    public void MainFormControls_MouseMove(object sender, int x, int y)
    {
      ResetStatusText();
    }

    public void MainFormControls_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      this.MainFormControls_MouseMove(sender, e.X, e.Y);
    }

    public void MainForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      this.MainFormControls_MouseMove(sender, e.X, e.Y);
    }
    /// <summary>
    /// Copies each button's tooltip into its caption, so captions show by default, and then
    /// recomputes the toolbar height, which depends on whether any caption is present.
    /// </summary>
    private void ConfigToolbar ()
    {
      this.MainToolbar.ImageList = this.Images16;
      for (int i = 0;i<this.MainToolbar.Buttons.Count;i++)
        this.MainToolbar.Buttons[i].Text = this.MainToolbar.Buttons[i].ToolTipText;
      this.SizeMainToolbar();
      return;
    }
    /// <summary>
    /// Sizes the toolbar and its host panel together, so the panel never reserves more or less
    /// space than the toolbar uses.
    /// </summary>
    private void SizeMainToolbar()
    {
      // A hidden toolbar collapses to zero height, so the panel leaves no empty strip.
      if (!this.MainToolbar.Visible)
      {
        this.MainToolbar.Height = 0;
        this.ToolbarPanel.Height = 0;
      }
      else
      {
        // Worked example: 16-pixel images with captions give 6 + 16 + 16 = 38 for the button
        // height. A divider raises the bar to 40, and a FixedSingle border raises it to 42.
        int height = 6 + this.MainToolbar.ImageSize.Height;
        bool TextButtons = false;
        // One non-empty caption is enough to reserve caption space for every button, so the search
        // stops at the first one.
        for (int i = 0;i<this.MainToolbar.Buttons.Count;i++)
          if (this.MainToolbar.Buttons[i].Text != "")
          {
            TextButtons = true;
            break;
          }
        if (TextButtons) height += 16;
        // The button height is set before the divider and border additions, because those add only
        // to the bar's outer height.
        this.MainToolbar.ButtonSize = new Size(this.MainToolbar.ButtonSize.Width,height);
        if (this.MainToolbar.Divider) height += 2;
        if (this.MainToolbar.BorderStyle == System.Windows.Forms.BorderStyle.FixedSingle) height += 2;
        if (this.MainToolbar.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D) height += 4;
        this.MainToolbar.Height = height;
        this.ToolbarPanel.Height = this.MainToolbar.Height;
      }
    }
    public void MainToolbar_Resize(object sender, System.EventArgs e)
    {
      if (this.MainToolbar.Buttons.Count>1)
      {
        if (this.MainToolbar.ImageSize.Height==16)
          if (this.MainToolbar.Buttons[1].Text=="") return;
        if (this.MainToolbar.ImageSize.Height==32) 
          if (this.MainToolbar.Buttons[1].Text!="") { return; }
      }
    }
    /// <summary>
    /// Reverts only when the current status is still the one the caller set. A caller ending its
    /// own operation then does not undo a status that has since replaced it.
    /// </summary>
    public  StatusType RevertStatus (StatusType fromStatusType)
    {
      if (this.CurrentStatus == fromStatusType) return this.RevertStatus();
      else return this.CurrentStatus;
    }
    /// <summary>
    /// Moves every history slot up one place, and the oldest slot is refilled with Idle. Example:
    /// with history Publishing, then Saving, then Idle, a revert leaves Saving current and Idle
    /// next.
    /// </summary>
    public  StatusType RevertStatus ()
    {
      this.stCurrentStatus  = this.stPreviousStatus0;
      this.stPreviousStatus0 = this.stPreviousStatus1;
      this.stPreviousStatus1 = this.stPreviousStatus2;
      this.stPreviousStatus2 = this.stPreviousStatus3;
      this.stPreviousStatus3 = this.stPreviousStatus4;
      this.stPreviousStatus4 = StatusType.Idle;
      CurrentStatus = stCurrentStatus;
      // Progress is reset on every revert, so a restored status never shows the progress of the
      // operation that ended.
      Progress = 0;
      return this.stCurrentStatus;
    }
    /// <summary>
    /// Holds the current status plus five earlier ones in stPreviousStatus0 to stPreviousStatus4,
    /// with slot 0 the most recent.
    /// </summary>
    public StatusType CurrentStatus
    {
      get {return this.stCurrentStatus;}
      set 
      {
        // Setting the same value again is ignored, so repeated updates neither fill the history
        // with duplicates nor trigger a redraw.
        if (this.stCurrentStatus == value) return;
        // Shifts the history down one place before storing the new value; whatever was in slot 4
        // is dropped.
        this.stPreviousStatus4 = this.stPreviousStatus3;
        this.stPreviousStatus3 = this.stPreviousStatus2;
        this.stPreviousStatus2 = this.stPreviousStatus1;
        this.stPreviousStatus1 = this.stPreviousStatus0;
        this.stPreviousStatus0 = this.stCurrentStatus;
        this.stCurrentStatus  = value;
        this.StatusbarTicker_Tick( this, new EventArgs() );
      }
    }
    /// <summary>
    /// Unlike CurrentStatus, this setter always runs the ticker afterwards, even when the value did
    /// not change, so the status bar redraws and the icon toggle advances once more.
    /// </summary>
    public StatusType Status
    {
      get {return this.CurrentStatus;}
      set 
      { 
        this.CurrentStatus = value;
        this.StatusbarTicker_Tick( null, null );
      }
    }

    /// <summary>
    /// Reading this property flips the stored value between 0 and 1, so each read returns the
    /// opposite of the last. Every tick that reads it therefore alternates between two icon images.
    /// </summary>
    private int StatusIconToggle 
    {
      get
      { 
        if (this.iStatusIconToggle==0) iStatusIconToggle = 1;
        else this.iStatusIconToggle = 0;
        return iStatusIconToggle;
      }
    }

    /// <summary>
    /// RealStatusText holds the permanent text while a temporary text is showing. When it is
    /// string.Empty, the panel's own text is the permanent one.
    /// </summary>
    public string StatusText
    {
      get
      {
        if (this.RealStatusText == string.Empty) return this.MainStatusPanel.Text;
        return this.RealStatusText;
      }
      set
      {
        // Setting permanent text discards any saved text, so a later ResetStatusText does nothing
        // until a new temporary text is set.
        this.RealStatusText = string.Empty;
        this.MainStatusPanel.Text = value;
      }
    }

    /// <summary>
    /// Only the first temporary text in a row saves the panel's text. Example: panel "Ready", hover
    /// text "Open" saves "Ready", a second hover text "Save" keeps "Ready", and ResetStatusText
    /// puts "Ready" back.
    /// </summary>
    public string TempStatusText
    {
      get {return MainStatusPanel.Text;}
      set
      { 
        if (this.RealStatusText == string.Empty)
          this.RealStatusText = this.MainStatusPanel.Text;
        // The same text is passed to the publish queue as its activity text.
        MainStatusPanel.Text = value;
        ((PublishQueue)App.PublishQueue).ActivityText = value;
      }
    }

    /// <summary>
    /// Restores through the StatusText setter, which also clears RealStatusText, so calling this
    /// twice in a row is harmless.
    /// </summary>
    public void ResetStatusText()
    {
      if (this.RealStatusText != string.Empty)
        this.StatusText = this.RealStatusText;
    }

    /// <summary>
    /// Called both by the status setters and as a tick handler. All work is inside a try block, so
    /// a failure here is logged instead of escaping into the caller or the message loop.
    /// </summary>
    private void StatusbarTicker_Tick(Object sender, EventArgs e)
    {
      try
      {
        // The date and time text is only assigned when it differs, which avoids repainting the
        // panel on every call.
        string curtime = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
        if (curtime != DateTimePanel.Text) DateTimePanel.Text = curtime;

        // Turns the enum name into words by putting a space before each capital after the first
        // character. Example: "PublishingBlog" becomes "Publishing Blog".
        string operationText = CurrentStatus.ToString();
        for (int i = 1;i<operationText.Length;i++)
          if (operationText.Substring(i,1).ToUpper() == operationText.Substring(i,1))
          {
            operationText = operationText.Substring(0,i)+" "+operationText.Substring(i);
            // After a space is inserted, the capital has moved one place right, so this step plus
            // the loop's own increment skip past it rather than matching it again.
            i++;
          }

        // The icon replaced below is released once the panel holds the new one.
        Icon oldIcon = StatusImagePanel.Icon;
        // The icon is picked from Images16 by the status's numeric value, so the image list order
        // has to follow the StatusType order.
        switch( CurrentStatus )
        {
          case StatusType.PublishingBlog:
            // Publishing alternates between the base image and the one 24 positions further on,
            // because StatusIconToggle flips on each tick.
            StatusImagePanel.Icon = ImageToIcon(new Bitmap(Images16.Images[((int)this.CurrentStatus)+this.StatusIconToggle*24]));
            break;
          case StatusType.SavingBlog:
            // Saving alternates between the base image and the image right after it.
            StatusImagePanel.Icon = ImageToIcon(new Bitmap(Images16.Images[((int)this.CurrentStatus)+this.StatusIconToggle]));
            break;
          default:
            // Other statuses swap the icon only when the operation text changes, so an unchanged
            // status does not build a new icon on every tick.
            if (OperationStatus.Text != operationText) StatusImagePanel.Icon = ImageToIcon(new Bitmap(Images16.Images[(int)this.CurrentStatus]));
            break;
        }
        // The old icon is disposed only when the panel now holds a different one, so an icon still
        // on display is never disposed.
        if (oldIcon != null && oldIcon != StatusImagePanel.Icon) oldIcon.Dispose();

        if (OperationStatus.Text != operationText)
          OperationStatus.Text = operationText;

      }
      catch ( Exception status_ticker_tick_exception)
      {
        // Logging the error is itself wrapped, so a failure to log is also swallowed.
        try
        {
          Log(status_ticker_tick_exception.Message, LogLevel.BASIC, LogEventSeverity.ERROR);
        }
        catch{}
      }
    }

    /// <summary>
    /// Must run after the form's menu exists. It builds all commands from the "/menu" node of the
    /// embedded MainMenu.xml and then syncs each command with App.UserViewSettings.
    /// </summary>
    private void ConfigMenu()
    {
      XmlDocument menuData = (XmlDocument)App.GetEmbeddedResource("Resources/MainMenu.xml");
      MagicMenuLoader.LoadMenu( this, this.Images16, this.MainMenu.MenuCommands, menuData.SelectSingleNode("/menu") );

      Crownwood.Magic.Menus.MenuCommand cmd;
      //Auto Preview
      cmd = this.MenuCmdByName("View","AutoPreview");
      // AutoPreview only gets its check mark set here; its handler is not called.
      cmd.Checked = App.UserViewSettings.AutoPreview;
      //Log
      cmd = this.MenuCmdByName("View","Log","Show Log");
      // The click handlers toggle state, so each one is called only when the menu check differs
      // from the saved setting. Calling it on a match would flip the setting the wrong way.
      if (cmd.Checked!=App.UserViewSettings.DisplayLog) MainMenuViewLogShow_Log_Click(cmd,new EventArgs());
      cmd = this.MenuCmdByName("View","Log","Log To File");
      if (cmd.Checked!=App.UserViewSettings.LogToFile) MainMenuViewLogLog_To_File_Click(cmd,new EventArgs());
      cmd = this.MenuCmdByName("View","Toolbar","Show Toolbar");
      if (cmd.Checked!=App.UserViewSettings.DisplayMainToolbar) MainMenuViewToolbarShow_Toolbar_Click(cmd,new EventArgs());
      cmd = this.MenuCmdByName("View","Toolbar","Show Captions");
      if (cmd.Checked!=App.UserViewSettings.DisplayMainToolbarCaptions) MainMenuViewToolbarShow_Captions_Click(cmd,new EventArgs());
      cmd = this.MenuCmdByName("View","Preview Pane");
      if (cmd.Checked!=App.UserViewSettings.DisplayPreviewPane) MainMenuViewPreview_Pane_Click(cmd,new EventArgs());
      cmd = this.MenuCmdByName("View","Status Bar");
      if (cmd.Checked!=App.UserViewSettings.DisplayStatusBar) MainMenuViewStatus_Bar_Click(cmd,new EventArgs());
      cmd = this.MenuCmdByName("View","Title Panel");
      if (cmd.Checked!=App.UserViewSettings.DisplayTitlePanel) MainMenuViewTitle_Panel_Click(cmd,new EventArgs());
      cmd = this.MenuCmdByName("View","Log","Focus On Log Window");
      if (cmd.Checked!=App.UserViewSettings.FocusLogWindow) MainMenuViewLogFocus_On_Log_Window_Click(cmd,new EventArgs());
      // The log-level handlers ignore the sender, so passing the last command looked up has no
      // effect on them.
      switch(App.UserViewSettings.LogLevel)
      {
        case LogLevel.NONE:
          MainMenuViewLogLog_LevelNONE_Click(cmd,new EventArgs());
          break;
        case LogLevel.BASIC:
          MainMenuViewLogLog_LevelBASIC_Click(cmd,new EventArgs());
          break;
        case LogLevel.DETAILED:
          MainMenuViewLogLog_LevelDETAILED_Click(cmd,new EventArgs());
          break;
        case LogLevel.DEBUG:
          MainMenuViewLogLog_LevelDEBUG_Click(cmd,new EventArgs());
          break;
      }

      // Small is checked first; Large is considered only when the Small branch did not run. The
      // handler runs only if the wanted size is not already checked.
      cmd = this.MenuCmdByName("View","Toolbar","Icon Size","Small");
      if (App.UserViewSettings.MainToolbarIconSize==IconSize.Small && !cmd.Checked)
        MainMenuViewToolbarIcon_SizeSmall_Click(cmd,new EventArgs()); 
      else 
      {
        cmd = this.MenuCmdByName("View","Toolbar","Icon Size","Large");
        if (App.UserViewSettings.MainToolbarIconSize==IconSize.Large && !cmd.Checked)
          MainMenuViewToolbarIcon_SizeLarge_Click(cmd,new EventArgs());
      }
    }
    public void MainMenuFileExit_Click(object sender, System.EventArgs e)
    {
      Close();
    }
    
    /// <summary>
    /// Shows the highlighted menu item's description as temporary text, which the next mouse move
    /// over the form clears.
    /// </summary>
    private void MainMenu_Selected(Crownwood.Magic.Menus.MenuCommand menuCommand)
    {
      TempStatusText = menuCommand.Description;
    }

    public void MainMenuFileNew_Blog_Click(object sender, System.EventArgs e)
    {
      StartNewBlog();
    }

    public void MainMenuFileNew_Blog_Article_Click(object sender, System.EventArgs e)
    {
      StartNewArticle();
    }

    public void MainMenuFileOpen_Blog_Click(object sender, System.EventArgs e)
    {
      ShowOpenBlogDialog();
    }

    public void MainMenuFileAdd_New_Blog_Click(object sender, System.EventArgs e)
    {
      ShowNewBlogDialog();
    }

    public void MainMenuFileAdd_Blog_Click(object sender, System.EventArgs e)
    {
      ShowOpenBlogDialog();
    }

    public void MainMenuFileImportBlog_Articles_Click(object sender, System.EventArgs e)
    {
      ShowImportBlogArticlesDialog();
    }

    public void MainMenuFileImportPlop_Click(object sender, System.EventArgs e)
    {
      ShowImportPlopDialog();
    }

    public void MainMenuFileExportRSS_20_Document_Click(object sender, System.EventArgs e)
    {
      ShowExportRSSDialog();
    }

    public void MainMenuFileExportSelected_Plop_Click(object sender, System.EventArgs e)
    {
      ExportSelectedPlop();
    }

    public void MainMenuFileExportAll_Plops_Click(object sender, System.EventArgs e)
    {
      ExportSelectedBlogPlops();
    }

    public void MainMenuFileClose_Click (object sender, System.EventArgs e)
    {
      // With no tab selected, nothing is closed.
      if (DocList.SelectedTab != null) CloseDocListPage(DocList.SelectedTab);
    }

    public void MainMenuFileClose_All_Click(object sender, System.EventArgs e)
    {
      // Runs from the last page to the first, so removing a page does not shift the index of any
      // page not yet visited. Each page is selected before the close-pressed handler runs.
      for(int i = this.DocList.TabPages.Count-1; i>=0; i--)
      {
        this.DocList.SelectedTab = this.DocList.TabPages[i];
        this.DocList_ClosePressed(this.DocList,new EventArgs());
      }
    }

    public void MainMenuFileSave_Blog_Click(object sender, System.EventArgs e)
    {
      SaveBlog();
    }

    public void MainMenuFileSave_Blog_As_Click(object sender, System.EventArgs e)
    {
      SaveBlogAs();
    }

    /// <summary>
    /// Writes a copy of the selected article without changing the article itself; with no article
    /// selected it returns at once.
    /// </summary>
    public void MainMenuFileSave_Article_copy_As__Click(object sender, System.EventArgs e)
    {
      Article curArticle = SelectedArticle;
      if (curArticle == null) return;
      
      SaveFileDialog sd = new SaveFileDialog();
      sd.Title = "Save article copy";
      // The article title is used as-is for the suggested file name.
      sd.FileName = curArticle.Title + ".ba";
      sd.Filter = "Article files (*.ba)|*.ba|HTML files (*.htm,*.html)|*.htm;*.html";
    
      if( sd.ShowDialog() == DialogResult.Cancel )
        return;
    
      try
      {
        // FilterIndex counts from 1 in filter order, so 1 is the article XML format and 2 is HTML.
        // Any other value writes nothing.
        switch (sd.FilterIndex)
        {
          case 1:
          {
            System.Xml.XmlDocument artDoc = new XmlDocument();
            // Loading the article node's outer XML into a new document gives a standalone file
            // whose root is that node.
            artDoc.LoadXml( curArticle.ArticleNode.OuterXml );
            artDoc.Save( sd.FileName );
            break;
          }
          case 2:
          {
            string html = Galvirel.Applications.PowerBlog.BlogObjects.Util.GenerateArticleHtml(curArticle);
            // CreateText overwrites an existing file, and the using block closes it even if the
            // write throws.
            using (System.IO.StreamWriter objStreamWriter = System.IO.File.CreateText(sd.FileName))
              objStreamWriter.Write(html);
            break;
          }
        }
      }
      catch(Exception filesave_exception) 
      {
        // Errors from either format are shown in a message box and do not propagate.
        System.Windows.Forms.MessageBox.Show(this,filesave_exception.Message,"Error while saving file",MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    public void MainMenuFileSave_All_Click(object sender, System.EventArgs e)
    {
      // Saves each loaded blog in list order.
      for(int i = 0; i < this.LoadedBlogs.Count; i++)
        this.LoadedBlogs[i].Save();
    }
   
    public void MainMenuEditFind_Click(object sender, System.EventArgs e)
    {
      if (SelectedBlogBrowser!=null)
        SelectedBlogBrowser.ShowFind();
      else if (SelectedWebBrowser!=null)
      {
      }
    }

    public void MainMenuEditReplace_Click(object sender, System.EventArgs e)
    {
      // The replace dialog is modeless and gets this form so it can act on it.
      ReplaceDialog rd = new ReplaceDialog();
      rd.MainForm = this;
      rd.Show();
    }

    public void MainMenuViewToolbarShow_Toolbar_Click(object sender, System.EventArgs e)
    {
      ToggleShowToolbar();
    }
    public void MainMenuViewToolbarShow_Captions_Click(object sender, System.EventArgs e)
    {
      ToggleToolbarCaptions();
    }

    public void MainMenuViewToolbarIcon_SizeSmall_Click(object sender, System.EventArgs e)
    {
      SetMainToolbarIconSize(false);
    }

    public void MainMenuViewToolbarIcon_SizeLarge_Click(object sender, System.EventArgs e)
    {
      SetMainToolbarIconSize(true);
    }

    public void MainMenuViewStatus_Bar_Click(object sender, System.EventArgs e)
    {
      ToggleStatusBarVisibility();
    }

    /// <summary>
    /// Resets the article list of every open tab whose control is exactly a BlogBrowser. The exact
    /// type test passes over subclasses.
    /// </summary>
    public void MainMenuViewRefresh_Lists_Click(object sender, System.EventArgs e)
    {
      foreach(Crownwood.Magic.Controls.TabPage tp in this.DocList.TabPages)
      {
        Control ctrl = tp.Control;
        if (ctrl.GetType()==typeof(BlogBrowser))
          ((BlogBrowser)ctrl).ResetArticleList();
      }
    }


    public void MainMenuViewRefresh_Current_Browser_Click(object sender, System.EventArgs e)
    {
      MessageBox.Show("TODO: MainMenuViewRefresh_Current_Browser");
    }

    public void MainMenuViewNew_Web_Browser_Click(object sender, System.EventArgs e)
    {
      OpenBrowser();
    }

    public void MainMenuViewNew_External_Web_Browser_Click(object sender, System.EventArgs e)
    {
      App.OpenExternalBrowser("http://www.journalwriter.example/?inApp=true&version="+Galvirel.Applications.PowerBlog.BlogObjects.Util.UrlEncode(System.Windows.Forms.Application.ProductVersion));
    }

    public void MainMenuViewTitle_Panel_Click(object sender, System.EventArgs e)
    {
      ToggleTitlePanelVisibility();
    }

    public void MainMenuViewAutoPreview_Click(object sender, System.EventArgs e)
    {
      ToggleAutoPreview();
    }

    public void MainMenuViewPreview_Pane_Click(object sender, System.EventArgs e)
    {
      TogglePreviewPane();
    }

    public void MainMenuViewHighlight_Hover_Click(object sender, System.EventArgs e)
    {
      ToggleHoverRows();
    }

    public void MainMenuViewLogShow_Log_Click(object sender, System.EventArgs e)
    {
      // The bMenuToggle flag blocks the toggle while it is set.
      if (!bMenuToggle) ToggleLogView();
    }

    /// <summary>
    /// Flips the menu check and stores the result. ConfigMenu relies on this flip when it calls the
    /// handler to match the saved setting.
    /// </summary>
    public void MainMenuViewLogLog_To_File_Click(object sender, System.EventArgs e)
    {
      Crownwood.Magic.Menus.MenuCommand cmd = this.MenuCmdByName("View","Log","Log To File");
      cmd.Checked = !cmd.Checked;
      App.UserViewSettings.LogToFile = cmd.Checked;
    }

    public void MainMenuViewLogFocus_On_Log_Window_Click(object sender, System.EventArgs e)
    {
      Crownwood.Magic.Menus.MenuCommand cmd = this.MenuCmdByName("View","Log","Focus On Log Window");
      cmd.Checked = !cmd.Checked;
      App.UserViewSettings.FocusLogWindow = cmd.Checked;
    }

    public void MainMenuViewLogLog_LevelNONE_Click(object sender, System.EventArgs e)
    {
      LogLevel = LogLevel.NONE;
    }

    public void MainMenuViewLogLog_LevelBASIC_Click(object sender, System.EventArgs e)
    {
      LogLevel = LogLevel.BASIC;
    }

    public void MainMenuViewLogLog_LevelDETAILED_Click(object sender, System.EventArgs e)
    {
      LogLevel = LogLevel.DETAILED;
    }

    public void MainMenuViewLogLog_LevelDEBUG_Click(object sender, System.EventArgs e)
    {
      LogLevel = LogLevel.DEBUG;
    }

    public void MainMenuBlogNew_Blog_Click(object sender, System.EventArgs e)
    {
      ShowNewBlogDialog();
    }

    public void MainMenuBlogNew_Blog_Article_Click(object sender, System.EventArgs e)
    {
      StartNewArticle();
    }

    /// <summary>
    /// Uses the same NEW mode as the "new and updated" item, and does nothing when no blog is
    /// selected.
    /// </summary>
    public void MainMenuBlogPublish_New__Updated_default_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null) PublishBlog(thisBlog, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.NEW);
      return;
    }

    /// <summary>
    /// ALL mode republishes every article of the selected blog.
    /// </summary>
    public void MainMenuBlogPublishAll_articles_update_all_posts_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null) PublishBlog(thisBlog, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.ALL);
    }

    public void MainMenuBlogPublishNew_and_updated_articles_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null) PublishBlog(thisBlog, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.NEW);
    }

    /// <summary>
    /// NEW_ARTICLES mode publishes only articles not yet published.
    /// </summary>
    public void MainMenuBlogPublishNew_articles_only_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null) PublishBlog(thisBlog, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.NEW_ARTICLES);
    }

    /// <summary>
    /// REMOTE_ONLY mode publishes without article updates, as the menu label says.
    /// </summary>
    public void MainMenuBlogPublishRemotely_no_article_updates_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null) PublishBlog(thisBlog, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.REMOTE_ONLY);
    }

    public void MainMenuBlogNew_Plop_Publishing_Mechanism_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null) ShowNewPlopDialog(thisBlog);
    }

    public void MainMenuBlogImport_Recent_Articles_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null && thisBlog.DefaultPlop != null) ImportRecentArticles(thisBlog.DefaultPlop);
    }

    public void MainMenuBlogImport_All_Articles_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null && thisBlog.DefaultPlop != null) thisBlog.DefaultPlop.ImportAllPosts();
    }

    public void MainMenuBlogImport_Templates_Click(object sender, System.EventArgs e)
    {
      Blog thisBlog = this.SelectedBlog;
      if (thisBlog != null && thisBlog.DefaultPlop != null) 
      {
        Plop thePlop = thisBlog.DefaultPlop;
        ImportRemoteTemplates(thePlop);
      }
    }

    /// <summary>
    /// Handlers are attached only for the length of the import call and are then removed, also
    /// when the import throws. This stops repeated imports from stacking duplicate handlers on the
    /// same plop.
    /// </summary>
    public void ImportRemoteTemplates(Plop plop)
    {
      // Each handler is kept in a local variable so that the same delegate instance can be removed
      // later.
      DescribedEventHandler localStart = new DescribedEventHandler( Plop_ImportStarted );  
      plop.ImportStarted += localStart;
      StatusUpdateEventHandler localProgress = new StatusUpdateEventHandler( Plop_ImportProgress );  
      plop.ImportProgress += localProgress;
      DescribedEventHandler localStop = new DescribedEventHandler( Plop_ImportStopped );  
      plop.ImportStopped += localStop;
      // The finally block removes the handlers even when the import throws.
      try
      {
        plop.ImportRemoteTemplates();
      }
      finally
      {
        plop.ImportStarted -= localStart;
        plop.ImportProgress -= localProgress;
        plop.ImportStopped -= localStop;
      }
    }

    /// <summary>
    /// Flips whether the selected blog may publish and shows the new value as the menu check mark.
    /// </summary>
    public void MainMenuBlogEnabled_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlog) 
      {
        Crownwood.Magic.Menus.MenuCommand cmd = this.MenuCmdByName("Blog","Enabled");
        Blog thisBlog = this.SelectedBlog;
        if (thisBlog != null) 
        {
          thisBlog.PublishEnabled = !thisBlog.PublishEnabled;
          cmd.Checked = thisBlog.PublishEnabled;
        }
      }
    }

    /// <summary>
    /// Marks the selected blog as primary in the blog tree.
    /// </summary>
    public void MainMenuBlogPrimary_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlog) this.BlogTree.PrimaryBlog = this.SelectedBlog;
    }

    public void MainMenuBlogDescription_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlog) ShowBlogDescriptionDialog(this.SelectedBlog);
    }

    public void MainMenuBlogConfiguration_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlog) ShowBlogConfigurationDialog(this.SelectedBlog);
    }

    /// <summary>
    /// Runs backward through the editor windows, so a window closing and leaving the collection
    /// does not skip the next one. Windows with no article are left open.
    /// </summary>
    public void MainMenuBlogClose_Open_Articles_Click(object sender, System.EventArgs e)
    {
      Blog currentBlog = this.SelectedBlog;
      if (currentBlog != null)
      {
        for(int i = App.EditorWindows.Count-1; i>=0; i--)
          if (App.EditorWindows[i].Article!=null)
            if (App.EditorWindows[i].Article.OwnerBlog==currentBlog)
              App.EditorWindows[i].Close();
      }
    }

    public void MainMenuBlogRemove_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlog) this.QueryRemoveBlog(this.SelectedBlog);
    }

    /// <summary>
    /// Tries the blog's own URL first, then its default plop's URL when the blog URL is empty. With
    /// neither, a browser opens with no address.
    /// </summary>
    public void MainMenuBlogView_In_Browser_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlog)
        if (this.SelectedBlog.Url != "") OpenBrowser(this.SelectedBlog.Url);
        else if (SelectedBlog.DefaultPlop!=null) OpenBrowser(SelectedBlog.DefaultPlop.Url);
        else OpenBrowser();
    }

    public void MainMenuBlogView_In_External_Browser_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlog)
        if (this.SelectedBlog.Url != "") App.OpenExternalBrowser(this.SelectedBlog.Url);
        else if (SelectedBlog.DefaultPlop!=null) App.OpenExternalBrowser(SelectedBlog.DefaultPlop.Url);
        else App.OpenExternalBrowser();
    }

    /// <summary>
    /// Only a selected blog browser is reloaded; with none selected, nothing happens.
    /// </summary>
    public void MainMenuBlogReload_Click(object sender, System.EventArgs e)
    {
      if (null != this.SelectedBlogBrowser) this.SelectedBlogBrowser.ResetArticleList();
    }


    public void MainMenuPlopNew_Plop_Click(object sender, System.EventArgs e)
    {
      ShowNewPlopDialog(this.SelectedBlog);
    }

    /// <summary>
    /// Forwards to the new-and-updated handler, so the default item and that item behave the same.
    /// </summary>
    public void MainMenuPlopPublish_New__Updated_default_Click(object sender, System.EventArgs e)
    {
      MainMenuPlopPublishNew_and_updated_articles_Click(sender,e);
    }

    public void MainMenuPlopPublishNew_and_updated_articles_Click(object sender, System.EventArgs e)
    {
      Plop thisPlop = this.SelectedPlop;
      if (thisPlop != null) PublishBlog(thisPlop, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.NEW);
    }

    public void MainMenuPlopPublishAll_articles_update_all_Click(object sender, System.EventArgs e)
    {
      Plop thisPlop = this.SelectedPlop;
      if (thisPlop != null) PublishBlog(thisPlop, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.ALL);
    }
    
    public void MainMenuPlopPublishNew_articles_only_Click(object sender, System.EventArgs e)
    {
      Plop thisPlop = this.SelectedPlop;
      if (thisPlop != null) PublishBlog(thisPlop, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.NEW_ARTICLES);
    }

    public void MainMenuPlopPublishRemotely_no_article_updates_Click(object sender, System.EventArgs e)
    {
      Plop thisPlop = this.SelectedPlop;
      if (thisPlop != null) PublishBlog(thisPlop, Galvirel.Applications.PowerBlog.BlogObjects.Publishing.Plop.PublishMode.REMOTE_ONLY);
    }

    /// <summary>
    /// Makes the selected plop its owner blog's default plop, then redraws the view so the change
    /// shows.
    /// </summary>
    public void MainMenuPlopPrimary_Click(object sender, System.EventArgs e)
    {
      Plop thisPlop = this.SelectedPlop;
      if (thisPlop != null) 
      {
        thisPlop.OwnerBlog.DefaultPlop = thisPlop;
        UpdateView();
      }
    }

    /// <summary>
    /// A null plop, or a plop whose SupportList does not mark recent-post import as supported, is
    /// ignored.
    /// </summary>
    public void ImportRecentArticles(Plop plop)
    {
      if (plop == null) return;

      if (plop.SupportList["ImportRecentPosts"]) 
      {
        // Handlers are attached just before the import and removed right after it returns, so
        // repeated imports do not stack duplicate handlers.
        DescribedEventHandler localStart = new DescribedEventHandler( Plop_ImportStarted );  
        plop.ImportStarted += localStart;
        StatusUpdateEventHandler localProgress = new StatusUpdateEventHandler( Plop_ImportProgress );  
        plop.ImportProgress += localProgress;
        DescribedEventHandler localStop = new DescribedEventHandler( Plop_ImportStopped );  
        plop.ImportStopped += localStop;
        // The import uses the plop's MaxRecentPosts setting as its count.
        plop.ImportRecentPosts(plop.MaxRecentPosts);
        plop.ImportStarted -= localStart;
        plop.ImportProgress -= localProgress;
        plop.ImportStopped -= localStop;
      }
    }

    public void MainMenuPlopImport_Recent_Articles_Click(object sender, System.EventArgs e)
    {
      Plop thisPlop = null; 
      // A selected plop comes first. Otherwise the selected blog's default plop is used, and with
      // neither, nothing is imported.
      if (this.SelectedPlop != null) thisPlop = this.SelectedPlop; 
      else if (this.SelectedBlog != null) thisPlop = this.SelectedBlog.DefaultPlop;
      if (thisPlop != null) ImportRecentArticles(thisPlop);
    }

  }
}
