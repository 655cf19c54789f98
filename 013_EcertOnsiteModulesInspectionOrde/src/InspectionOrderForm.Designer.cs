namespace Ecert.Onsite.Modules.InspectionOrder
{
    partial class InspectionOrderForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Infragistics.Win.UltraWinDock.UltraDockManager DockMgr;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _InspectionOrderFormUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _InspectionOrderFormUnpinnedTabAreaRight;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _InspectionOrderFormUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _InspectionOrderFormUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.AutoHideControl _InspectionOrderFormAutoHideControl;
        private System.Windows.Forms.Panel PnlExplorerBar;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private System.Windows.Forms.Panel PageContainer;
        private Ecert.Onsite.UI.Controls.ECOutlookExplorerBar NavigationBar;
        private Infragistics.Win.Touch.UltraTouchProvider ultraTouchProvider;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup4 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup5 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup6 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup7 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup8 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup9 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup10 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup11 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup12 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup13 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup14 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup15 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("32b03127-4e10-4c0a-8302-9d212d6acf02"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("23d6367b-17f5-4817-886b-53ee357e5141"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("32b03127-4e10-4c0a-8302-9d212d6acf02"), -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InspectionOrderForm));
            this.PnlExplorerBar = new System.Windows.Forms.Panel();
            this.NavigationBar = new Ecert.Onsite.UI.Controls.ECOutlookExplorerBar();
            this.DockMgr = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._InspectionOrderFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._InspectionOrderFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._InspectionOrderFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._InspectionOrderFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._InspectionOrderFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.PageContainer = new System.Windows.Forms.Panel();
            this.ultraTouchProvider = new Infragistics.Win.Touch.UltraTouchProvider(this.components);
            this.PnlExplorerBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NavigationBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DockMgr)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // PnlExplorerBar
            // 
            this.PnlExplorerBar.Controls.Add(this.NavigationBar);
            this.PnlExplorerBar.Location = new System.Drawing.Point(0, 0);
            this.PnlExplorerBar.Name = "PnlExplorerBar";
            this.PnlExplorerBar.Size = new System.Drawing.Size(204, 680);
            this.PnlExplorerBar.TabIndex = 0;
            // 
            // NavigationBar
            // 
            appearance47.BorderColor = System.Drawing.Color.Gainsboro;
            this.NavigationBar.Appearance = appearance47;
            this.NavigationBar.Dock = System.Windows.Forms.DockStyle.Fill;
            ultraExplorerBarGroup1.Key = "Einstiegsseite";
            ultraExplorerBarGroup1.Text = "Start";
            ultraExplorerBarGroup2.Key = "Vorbereitung";
            ultraExplorerBarGroup2.Text = "Vorbereitung";
            ultraExplorerBarGroup3.Key = "CustomFields";
            ultraExplorerBarGroup3.Text = "CustomFields";
            ultraExplorerBarGroup4.Key = "Notizen";
            ultraExplorerBarGroup4.Settings.AllowItemUncheck = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup4.Settings.HeaderVisible = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup4.Settings.NavigationAllowHide = Infragistics.Win.DefaultableBoolean.False;
            ultraExplorerBarGroup4.Text = "Notizen";
            ultraExplorerBarGroup4.Visible = false;
            ultraExplorerBarGroup5.Key = "Preferred times";
            ultraExplorerBarGroup5.Text = "Preferred times";
            ultraExplorerBarGroup6.Key = "Checkliste";
            ultraExplorerBarGroup6.Text = "Checklist";
            ultraExplorerBarGroup7.Key = "Sanktions u. Fristenmanagement";
            ultraExplorerBarGroup7.Text = "Sanction and Deadline management";
            ultraExplorerBarGroup8.Key = "AZKontrolle";
            ultraExplorerBarGroup8.Text = "Arbeitszeit";
            ultraExplorerBarGroup9.Key = "Dokumente";
            ultraExplorerBarGroup9.Text = "Documents";
            ultraExplorerBarGroup10.Key = "Split Documents";
            ultraExplorerBarGroup10.Text = "Documents";
            ultraExplorerBarGroup11.Key = "ChecklistScoring";
            ultraExplorerBarGroup11.Text = "Scoring";
            ultraExplorerBarGroup12.Key = "IFS_Rating";
            ultraExplorerBarGroup12.Text = "Scoring";
            ultraExplorerBarGroup13.Key = "GRASP Erfüllungsgrad";
            ultraExplorerBarGroup13.Text = "GRASP";
            ultraExplorerBarGroup14.Key = "Validierung";
            ultraExplorerBarGroup14.Text = "Validation";
            ultraExplorerBarGroup15.Key = "Status / Journal";
            ultraExplorerBarGroup15.Text = "Finish";
            this.NavigationBar.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup1,
            ultraExplorerBarGroup2,
            ultraExplorerBarGroup3,
            ultraExplorerBarGroup4,
            ultraExplorerBarGroup5,
            ultraExplorerBarGroup6,
            ultraExplorerBarGroup7,
            ultraExplorerBarGroup8,
            ultraExplorerBarGroup9,
            ultraExplorerBarGroup10,
            ultraExplorerBarGroup11,
            ultraExplorerBarGroup12,
            ultraExplorerBarGroup13,
            ultraExplorerBarGroup14,
            ultraExplorerBarGroup15});
            appearance1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            appearance1.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.FontData.BoldAsString = "True";
            appearance1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(212)))));
            this.NavigationBar.GroupSettings.AppearancesSmall.ActiveHeaderAppearance = appearance1;
            appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(113)))), ((int)(((byte)(113)))));
            this.NavigationBar.GroupSettings.AppearancesSmall.HeaderAppearance = appearance2;
            appearance3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(215)))), ((int)(((byte)(235)))));
            appearance3.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(212)))));
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance3.ForeColor = System.Drawing.Color.White;
            this.NavigationBar.GroupSettings.AppearancesSmall.NavigationPaneHeaderAppearance = appearance3;
            this.NavigationBar.Location = new System.Drawing.Point(0, 0);
            this.NavigationBar.Name = "NavigationBar";
            appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            appearance4.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(113)))), ((int)(((byte)(113)))), ((int)(((byte)(113)))));
            this.NavigationBar.NavigationOverflowButtonAreaAppearance = appearance4;
            appearance5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            appearance5.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(233)))), ((int)(((byte)(233)))));
            this.NavigationBar.NavigationSplitterAppearance = appearance5;
            this.NavigationBar.Size = new System.Drawing.Size(204, 680);
            this.NavigationBar.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane;
            this.NavigationBar.TabIndex = 0;
            this.NavigationBar.ActiveGroupChanging += new Infragistics.Win.UltraWinExplorerBar.ActiveGroupChangingEventHandler(this.NavigationBar_ActiveGroupChanging);
            this.NavigationBar.ActiveGroupChanged += new Infragistics.Win.UltraWinExplorerBar.ActiveGroupChangedEventHandler(this.NavigationBar_ActiveGroupChanged);
            this.NavigationBar.ActiveItemChanging += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangingEventHandler(this.NavigationBar_ActiveItemChanging);
            this.NavigationBar.ActiveItemChanged += new Infragistics.Win.UltraWinExplorerBar.ActiveItemChangedEventHandler(this.NavigationBar_ActiveItemChanged);
            this.NavigationBar.GroupClick += new Infragistics.Win.UltraWinExplorerBar.GroupClickEventHandler(this.NavigationBar_GroupClick);
            this.NavigationBar.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler(this.NavigationBar_ItemClick);
            this.NavigationBar.SelectedGroupChanging += new Infragistics.Win.UltraWinExplorerBar.SelectedGroupChangingEventHandler(this.NavigationBar_SelectedGroupChanging);
            this.NavigationBar.SelectedGroupChanged += new Infragistics.Win.UltraWinExplorerBar.SelectedGroupChangedEventHandler(this.NavigationBar_SelectedGroupChanged);
            // 
            // DockMgr
            // 
            this.DockMgr.CompressUnpinnedTabs = false;
            dockableControlPane1.Control = this.PnlExplorerBar;
            dockableControlPane1.FlyoutSize = new System.Drawing.Size(286, -1);
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(351, 182, 272, 167);
            dockableControlPane1.Settings.ShowCaption = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "Navigation";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(204, 680);
            this.DockMgr.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            this.DockMgr.HostControl = this;
            // 
            // _InspectionOrderFormUnpinnedTabAreaLeft
            // 
            this._InspectionOrderFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._InspectionOrderFormUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._InspectionOrderFormUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._InspectionOrderFormUnpinnedTabAreaLeft.Name = "_InspectionOrderFormUnpinnedTabAreaLeft";
            this._InspectionOrderFormUnpinnedTabAreaLeft.Owner = this.DockMgr;
            this._InspectionOrderFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 680);
            this._InspectionOrderFormUnpinnedTabAreaLeft.TabIndex = 1;
            // 
            // _InspectionOrderFormUnpinnedTabAreaRight
            // 
            this._InspectionOrderFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._InspectionOrderFormUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._InspectionOrderFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(1083, 0);
            this._InspectionOrderFormUnpinnedTabAreaRight.Name = "_InspectionOrderFormUnpinnedTabAreaRight";
            this._InspectionOrderFormUnpinnedTabAreaRight.Owner = this.DockMgr;
            this._InspectionOrderFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 680);
            this._InspectionOrderFormUnpinnedTabAreaRight.TabIndex = 6;
            // 
            // _InspectionOrderFormUnpinnedTabAreaTop
            // 
            this._InspectionOrderFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._InspectionOrderFormUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._InspectionOrderFormUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._InspectionOrderFormUnpinnedTabAreaTop.Name = "_InspectionOrderFormUnpinnedTabAreaTop";
            this._InspectionOrderFormUnpinnedTabAreaTop.Owner = this.DockMgr;
            this._InspectionOrderFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(1083, 0);
            this._InspectionOrderFormUnpinnedTabAreaTop.TabIndex = 0;
            // 
            // _InspectionOrderFormUnpinnedTabAreaBottom
            // 
            this._InspectionOrderFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._InspectionOrderFormUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._InspectionOrderFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 680);
            this._InspectionOrderFormUnpinnedTabAreaBottom.Name = "_InspectionOrderFormUnpinnedTabAreaBottom";
            this._InspectionOrderFormUnpinnedTabAreaBottom.Owner = this.DockMgr;
            this._InspectionOrderFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1083, 0);
            this._InspectionOrderFormUnpinnedTabAreaBottom.TabIndex = 7;
            // 
            // _InspectionOrderFormAutoHideControl
            // 
            this._InspectionOrderFormAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._InspectionOrderFormAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._InspectionOrderFormAutoHideControl.Name = "_InspectionOrderFormAutoHideControl";
            this._InspectionOrderFormAutoHideControl.Owner = this.DockMgr;
            this._InspectionOrderFormAutoHideControl.Size = new System.Drawing.Size(291, 488);
            this._InspectionOrderFormAutoHideControl.TabIndex = 3;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea1.Location = new System.Drawing.Point(0, 0);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.DockMgr;
            this.windowDockingArea1.Size = new System.Drawing.Size(231, 680);
            this.windowDockingArea1.TabIndex = 2;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.PnlExplorerBar);
            this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.DockMgr;
            this.dockableWindow1.Size = new System.Drawing.Size(204, 680);
            this.dockableWindow1.TabIndex = 8;
            // 
            // PageContainer
            // 
            this.PageContainer.BackColor = System.Drawing.Color.White;
            this.PageContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PageContainer.Location = new System.Drawing.Point(231, 0);
            this.PageContainer.Name = "PageContainer";
            this.PageContainer.Size = new System.Drawing.Size(852, 680);
            this.PageContainer.TabIndex = 4;
            // 
            // ultraTouchProvider
            // 
            this.ultraTouchProvider.ContainingControl = this;
            // 
            // InspectionOrderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1083, 680);
            this.Controls.Add(this._InspectionOrderFormAutoHideControl);
            this.Controls.Add(this.PageContainer);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._InspectionOrderFormUnpinnedTabAreaTop);
            this.Controls.Add(this._InspectionOrderFormUnpinnedTabAreaBottom);
            this.Controls.Add(this._InspectionOrderFormUnpinnedTabAreaLeft);
            this.Controls.Add(this._InspectionOrderFormUnpinnedTabAreaRight);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "InspectionOrderForm";
            this.Text = "InspectionOrderForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InspectionOrderForm_FormClosing);
            this.Load += new System.EventHandler(this.InspectionOrderForm_Load);
            this.PnlExplorerBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NavigationBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DockMgr)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
