/*
 * Declares, as abstract members, the UI and platform work a concrete subclass must supply. This
 * covers creating controls and frames, frame navigation, dialogs, the clipboard, app lifecycle
 * hooks, in-app purchases, the recorder and orientation changes. The only concrete code is the two
 * in-app purchase events and the methods that raise them. Calls on this base type reach the
 * subclass's implementation.
 */
using System;
using System.Collections.Generic;

namespace FrameWork
{
    public abstract class UIControlFactory
    {
        public CBApp m_aApp { get; set; }
        // ------------------------------------------------------------
        // UI
        public abstract void CreateFrame(CBFrame aFrame);
        /// <summary>
        /// Each Create...Control method returns a control of the named type, built by the subclass
        /// from the given arguments.
        /// </summary>
        public abstract UIServerStatistics CreateServerStatisticsControl(StatisticsData aSD);
        public abstract UIEditUserData CreateEditUserDataControl(PlayerItem pLocalPlayerItem, bool bEditNickname);
        public abstract UIChangePassword CreateChangePasswordControl(string rStrOldPW, AuthenticationData rAD);
        public abstract UINewPassword CreateNewPasswordControl(string rStrOldPW, AuthenticationData rAD);
        public abstract UIEnterSerial CreateEnterSerialControl();
        public abstract UISubscriptionList CreateSubscriptionListControl();
        public abstract UILogin CreateLoginControl();
        public abstract UIInfo CreateInfoControl();
        public abstract UIDashboard CreateDashboardControl();
        public abstract UIMap CreateMapControl();
        public abstract UILog CreateLogControl();
        public abstract UIAd CreateAdControl();
        public abstract UICustom CreateCustomControl(SubFrame aRoot, CommandManager aCommandManager);
        public abstract void ToggleFullScreen();
        public abstract void OnChangeFrame(); 
        public abstract void SetFrameName(CBFrame aFrame, string strName);
        public abstract void OnActivateFrame(CBFrame aFrame);
        public abstract void DeleteFrame(CBFrame aFrame);
        public abstract void DeleteAllFrames();
        public abstract CBFrame GetCurrentFrame();
        /// <summary>
        /// The subclass decides how anAction is run and what bInThread changes.
        /// </summary>
        public abstract void DispatchAction(System.Action anAction, bool bInThread);
        public abstract void ChangeTitle(string strCaption);
        public abstract void UpdateState(CommandManager aCommandManager);
        /// <summary>
        /// In C# a default argument is taken from the declared type at the call site. Calls made
        /// through this base type therefore pass false for bHide, whatever default an override
        /// declares.
        /// </summary>
        public abstract void ShowFrameAsDialog(CBFrame aFrame, bool bHide=false);
        public abstract void CreateTabController();
        public abstract void DeleteTabController();
        public abstract void CreateNavController();
        public abstract void DeleteNavController();
        public abstract void Push(CBFrame aFrame);
        public abstract void Pop();
        public abstract void PopAll();
        public abstract void ShowFrameAsDialogInTab(CBFrame aFrame, int nIndex);
        /// <summary>
        /// Returns a string, while CopyToClipboard returns nothing.
        /// </summary>
        public abstract string PasteFromClipboard(string strPrompt, string strContent);
        public abstract void CopyToClipboard(string strPrompt, string strContent);

        /** bool YesNo
         * Shows a yes/no dialog, returns true in 'yes' case, false in 'no' case
         */
        public abstract bool YesNo(string strMsg);
        public abstract void ShowEdit(string strMsg);
        public abstract void InfoMsg(string strMsg);

        public abstract void ShowChoices(List<string> vecStrings);
        public abstract void ShowInBrowser(string strUrl);
        /// <summary>
        /// These lifecycle hooks take an untyped argument. The base class does not look at it, so
        /// its meaning is set between the caller and the subclass.
        /// </summary>
        public abstract void DidEnterBackground(object o);
        public abstract void WillEnterForeground(object o);
        public abstract void WillTerminate(object o);
        public abstract void OnResignActivation(object o);

        // in-App purchase
        public delegate void InAppPurchaseAddProduct(string strId, string strTitle, string strDescr, float price, string strCurrency);
        public delegate void InAppPurchaseTransaction(string strProductId, bool bResult);

        /// <summary>
        /// Both events stay null until a handler subscribes. That is why the raising methods below
        /// check for null before invoking them.
        /// </summary>
        public event InAppPurchaseTransaction m_hdlTransaction;
        public event InAppPurchaseAddProduct m_hdlAddProduct;

        /// <summary>
        /// A C# event can only be invoked inside the class that declares it. A derived platform
        /// class must therefore report a purchase result through this method. If no handler is
        /// attached, the call does nothing.
        /// </summary>
        public void OnThisInAppPurchaseTransaction(string strProductId, bool bResult)
        {
            if (m_hdlTransaction != null)
                m_hdlTransaction(strProductId, bResult);
        }

        /// <summary>
        /// Passes each product's id, title, description, price and currency to the subscribers. For
        /// example, a product priced 0.99 in "EUR" arrives with exactly those values. If no handler
        /// is attached, the call does nothing.
        /// </summary>
        public void OnThisAddProduct(string strId, string strTitle, string strDescr, float price, string strCurrency) 
        {
            if (m_hdlAddProduct != null)
                m_hdlAddProduct(strId, strTitle, strDescr, price, strCurrency);
        }

        public abstract void RequestProducts(List<string> vecIds);
        /// <summary>
        /// Returns a bool from the subclass. The transaction outcome itself travels through
        /// OnThisInAppPurchaseTransaction.
        /// </summary>
        public abstract bool PurchaseProduct(string strProduct);

        public abstract void SetPieceSet(string strPieceSet);
        public abstract void SetLanguage(string strLanguage);

        // ------------------------------------------------------------
        // In Progress
        public abstract void ShowInProgress(bool b);

        // ------------------------------------------------------------
        // Recorder
            
        /* Recorder interface
         * 
         * StartRecorder:
         * 
         *      an externally running, still recording recorder will be stopped
         * 
         * StopRecorder:
         *
         *      stop recorder and delete file
         * 
         * Play:
         *      
         *      if recording, stop recording, then onward
         * 
         */
        
        public abstract bool StartRecorder();
        public abstract bool StopRecorder();
        public abstract bool Play();

        // ------------------------------------------------------------
        // Orientation
        public abstract void OnOrientationChanged(string strOrientation);
    }
}
