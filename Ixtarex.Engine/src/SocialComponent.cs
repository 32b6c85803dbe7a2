/*
 * Links social-network logins to the engine and keeps the server in step with them. Init
 * subscribes to the shared social library's request-completed notifications and OnStop
 * unsubscribes. A failed login for a network listed in loggingUsers clears the last-sent token and
 * user id and sets a flag. OnUpdate checks that flag on every update and then raises
 * ServerStatusChanged and ServerReconnect. Login results come in through SendLoginEvent, which
 * stores imported friends, sets the current user and raises LoginEvent. The nested classes carry
 * event payloads and account-conflict descriptions, and SetFastValue lets callers set the five
 * tunable properties by token.
 */
using System;
using System.Linq;
using System.Collections;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.IO.Compression;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Collections;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
  using static Ixtarex.Engine.Math;
  using Ixtarex.Logs;

  [Component("Online Platform/Social/Social", false)]
  public partial class SocialComponent : SocialBaseComponent, IFastAccess
  {
    #region internal classes
    /// <summary>
    /// Read-only payload raised through LoginEvent, holding the network, the native result and
    /// whether the login was automatic; Name stays null unless one of the constructors taking a
    /// name is used.
    /// </summary>
    public class LoginEventData
    {
      public SnsResult Result
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return result; }
      }

      public bool AutoLogin
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return autoLogin; }
      }

      public string Name
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return name; }
      }

      readonly SnsResult result;
      readonly bool autoLogin;
      readonly string name;
      readonly Sns sns;
      public Sns Sns
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return sns; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public LoginEventData(Sns sns, SnsResult result, bool autoLogin)
      {
        this.sns = sns;
        this.result = result;
        this.autoLogin = autoLogin;
      }

      /// <summary>
      /// SendLoginEvent uses this form, so the LoginEventData it raises always has a null Name.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public LoginEventData(Sns sns, SnsResult result, bool autoLogin, Credential credential)
      {
        this.sns = sns;
        this.result = result;
        this.autoLogin = autoLogin;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public LoginEventData(Sns sns, SnsResult result, bool autoLogin, string name)
      {
        this.sns = sns;
        this.result = result;
        this.autoLogin = autoLogin;
        this.name = name;
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public LoginEventData(Sns sns, SnsResult result, bool autoLogin, Credential credential, string name)
      {
        this.sns = sns;
        this.result = result;
        this.autoLogin = autoLogin;
        this.name = name;
      }
    }

    /// <summary>
    /// Payload passed to LogoutEvent handlers.
    /// </summary>
    public class LogoutEventData
    {
    }

    /// <summary>
    /// Snapshot of one network user and their friends; Friends is a read-only view over the list
    /// passed in, not a copy, so later changes to that list by its owner show through.
    /// </summary>
    public class UserInfo
    {
      public string Name
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return name; }
      }

      readonly string name;
      readonly ReadOnlyCollection<SocialConnection> friendList;

      public ReadOnlyCollection<SocialConnection> Friends
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return friendList; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public UserInfo(Credential credential, string name, List<SocialConnection> friendList)
      {
        this.name = name;
        this.friendList = new ReadOnlyCollection<SocialConnection>(friendList);
      }
    }

    /// <summary>
    /// Payload for ConflictEvent: a handler chooses how the conflict ends by completing
    /// CompletionSource, and any code awaiting its Task resumes with that ConflictResolution.
    /// </summary>
    public class ConflictEventData
    {
      public ConflictInfo Infos
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return info; }
      }

      public TaskCompletionSource<ConflictResolution> CompletionSource
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return source; }
      }

      readonly ConflictInfo info;
      readonly TaskCompletionSource<ConflictResolution> source;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConflictEventData(ConflictInfo infos, TaskCompletionSource<ConflictResolution> source)
      {
        this.info = infos;
        this.source = source;
      }

      /// <summary>
      /// Solves the conflict with the local player's data: the social account's is merged into it
      /// (MergeToPlayer).
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SolveUsingLocal()
      {
        // TrySetResult lets only the first completion count, so calling this after another handler
        // has already resolved or cancelled the conflict changes nothing.
        source.TrySetResult(ConflictResolution.MergeToPlayer);
      }
    }

    #region Conflict sub-structures
    enum ActionToTake
    {
      Failure,
      NothingToDo,
      AskSwitchOrMerge,
      AskSwitch,
      AskMerge,
      AutoMerge,
    }

    public enum ConflictResolution
    {
      MergeToPlayer,
      MergeToSns,
      SwitchToSns,
      Cancel,
      Handled,
      CantSwitchToSns,
    }

    public enum ConflictType
    {
      NeedSwitchOrMerge,
      NeedSwitch,
      NeedMerge,
    }

    /// <summary>
    /// Value type: the setters change only the copy they are called on, so a ConflictAction read
    /// out of a collection or returned from a method has to be written back for the change to
    /// stick.
    /// </summary>
    struct ConflictAction
    {
      bool isNewAccount;
      ActionToTake actionToTake;
      AccountConflictInfo currentAccount;
      AccountConflictInfo conflictingAccount;

      public bool IsNewAccount
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { isNewAccount = value; }
      }

      public ActionToTake ActionToTake
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { actionToTake = value; }
      }

      public AccountConflictInfo CurrentAccount
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { currentAccount = value; }
      }

      public AccountConflictInfo ConflictingAccount
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { conflictingAccount = value; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConflictAction(bool isNewAccount, ActionToTake actionToTake, AccountConflictInfo playerAccount, AccountConflictInfo snsAccount)
      {
        this.isNewAccount = isNewAccount;
        this.actionToTake = actionToTake;
        this.currentAccount = playerAccount;
        this.conflictingAccount = snsAccount;        
      }
    }

    public class AccountConflictInfo
    {
      AccountInfo accountInfo;
      Snapshot snapshot;
      bool isCredTypeSet;
      CredentialType credType;
      public Sns? Sns { [MethodImpl(MethodImplOptions.NoInlining)] get; }

      public AccountInfo AccountInfo
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { accountInfo = value; }
      }

      public Snapshot Snapshot
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { snapshot = value; }
      }

      public bool IsCredTypeSet
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { isCredTypeSet = value; }
      }

      public CredentialType CredType
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { credType = value; }
      }
    }

    /// <summary>
    /// Describes one conflict between the current account and another account; the type and both
    /// accounts are fixed at construction, while the new-account and auto-login flags can still be
    /// set afterwards.
    /// </summary>
    public class ConflictInfo
    {
      readonly ConflictType type;
      readonly AccountConflictInfo currentAccount;
      readonly AccountConflictInfo conflictingAccount;
      bool isNewAccount;
      bool isAutoLogin;

      public ConflictType Type
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return type; }
      }

      public AccountConflictInfo CurrentAccount
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return currentAccount; }
      }

      public AccountConflictInfo ConflictingAccount
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return conflictingAccount; }
      }

      public bool IsNewAccount
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { isNewAccount = value; }
      }

      public bool IsAutoLogin
      {
        [MethodImpl(MethodImplOptions.NoInlining)] set { isAutoLogin = value; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ConflictInfo(ConflictType type, AccountConflictInfo playerSnapshot, AccountConflictInfo snsSnapshot, bool isNewAccount, bool isAutoLogin)
      {
        this.type = type;
        this.currentAccount = playerSnapshot;
        this.conflictingAccount = snsSnapshot;
        this.isNewAccount = isNewAccount;
        this.isAutoLogin = isAutoLogin;
      }
    }
    #endregion


    #endregion

    /// <summary>
    /// Hides the base member with `new` but returns the same static instance, so every
    /// SocialComponent shares one library and its RequestCompleted event.
    /// </summary>
    new protected static SocialLib_protected socialLib
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get { return SocialBaseComponent.socialLib; }
    }

    /// <summary>
    /// Avatar download work that runs one at a time; OnStop cancels it if it is still running.
    /// </summary>
    NonConcurrentTask downloadAvatarTask = new NonConcurrentTask();
    /// <summary>
    /// Networks whose logins this component is tracking; a failed login or a token change clears
    /// the last-sent values only for networks in this list.
    /// </summary>
    protected RequesterList<Sns> loggingUsers = new RequesterList<Sns>();
    protected Dictionary<Sns, UserInfo> loggedUsers = new Dictionary<Sns, UserInfo>();
    /// <summary>
    /// Set by SocialLib_RequestCompleted after a failed tracked login and read by OnUpdate on every
    /// update.
    /// </summary>
    bool willRequireSoftReload = false;
    /// <summary>
    /// The ATP token and user id last sent to the server; emptied when they must be sent again.
    /// </summary>
    string last_sent_atp;
    string last_sent_user;
    Dictionary<Sns, TaskCompletionSource<bool>> initializedSnsTcs = new Dictionary<Sns, TaskCompletionSource<bool>>();
    /// <summary>
    /// Shared token table for SetFastValue; it must hold all five property keys, because the
    /// Dictionary indexer throws KeyNotFoundException on any missing key before the base fallback
    /// is reached.
    /// </summary>
    static Dictionary<FastTokenKey, int> __FastAccessMap;

    #region Events
    /// <summary>
    /// Each event starts with an empty delegate, so raising it needs no null check and still works
    /// after every subscriber has removed itself.
    /// </summary>
    EventHandler<ConflictResolution> conflictResolved = delegate { };
    public event EventHandler<ConflictResolution> ConflictResolved
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add { conflictResolved += value; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove { conflictResolved -= value; }
    }

    EventHandler<ConflictEventData> conflictEvent = delegate { };
    public event EventHandler<ConflictEventData> ConflictEvent
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add { conflictEvent += value; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove { conflictEvent -= value; }
    }

    EventHandler<LoginEventData> loginEvent = delegate { };
    public event EventHandler<LoginEventData> LoginEvent
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add { loginEvent += value; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove { loginEvent -= value; }
    }

    EventHandler<LogoutEventData> logoutEvent = delegate { };
    public event EventHandler<LogoutEventData> LogoutEvent
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      add { logoutEvent += value; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      remove { logoutEvent -= value; }
    }

    /// <summary>
    /// Raised on each update while a failed login requires the server to be told the account's
    /// status (no longer linked) and its version check to run again.
    /// </summary>
    public event EventHandler ServerStatusChanged = delegate { };
    /// <summary>
    /// Raised in the same update as ServerStatusChanged and right after it.
    /// </summary>
    public event EventHandler ServerReconnect = delegate { };

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnServerStatusChanged()
    {
      ServerStatusChanged(this, EventArgs.Empty);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void OnServerReconnect()
    {
      ServerReconnect(this, EventArgs.Empty);
    }
    #endregion

    /// <summary>
    /// Default of 7 seconds; the setter is public and SetFastValue can also set it, but this class
    /// has no getter.
    /// </summary>
    int conflictActionTimeoutSec = 7;
    public int ConflictActionTimeoutSec
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { conflictActionTimeoutSec = value; }
    }

    int linkCredentialTimeoutSec = 3;
    public int LinkCredentialTimeoutSec
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { linkCredentialTimeoutSec = value; }
    }

    int resolveConflictTimeoutSec = 3;
    public int ResolveConflictTimeoutSec
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { resolveConflictTimeoutSec = value; }
    }

    bool shouldTriggerAutoLogin = false;
    public bool ShouldTriggerAutoLogin
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { shouldTriggerAutoLogin = value; }
    }

    /// <summary>
    /// Holds the literal "none" until it is set through the property or SetFastValue.
    /// </summary>
    string specifyLevelToLoad = "none";
    public string SpecifyLevelToLoad
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { specifyLevelToLoad = value; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public SocialComponent() {}

    /// <summary>
    /// The base setup runs first, then the handler is attached to the static library; OnStop
    /// detaches it, and without that step the shared event would keep this instance reachable and
    /// keep calling it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Init()
    {
      base.Init();

      socialLib.RequestCompleted += SocialLib_RequestCompleted;
    }

    /// <summary>
    /// Only login requests matter here; successful logins, and failures for networks missing from
    /// loggingUsers, leave every field unchanged. For example, a failed Logout returns at the first
    /// check.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void SocialLib_RequestCompleted(object sender, SocialLib_protected.RequestCompletedArgs e)
    {
      if (e.Result.request != SocialRequest.Login)
        return;

      if (e.Result.result != SnsResult.Success)
      {
        if (loggingUsers.Contains(e.Sns))
        {
          last_sent_atp = ""; // require to re-send ATP token to server
          last_sent_user = ""; // and require to re-send NNS user id to server
          if (Launcher.Log)
            Log.Debug("login error, requiring softVM reload");
          willRequireSoftReload = true;
        }
      }
    }

    /// <summary>
    /// Detaches from the shared library after the base shutdown, then cancels the avatar download
    /// only when the task exists and is running.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStop()
    {
      base.OnStop();
      socialLib.RequestCompleted -= SocialLib_RequestCompleted;
      if (downloadAvatarTask != null && downloadAvatarTask.IsRunning)
        downloadAvatarTask.CancelSafe();
    }

    /// <summary>
    /// This method does not clear willRequireSoftReload, so once it is set both events fire on
    /// every update. The status event goes first so that the reconnect's version check sees the
    /// account marked as unlinked.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
      base.OnUpdate();
      if (willRequireSoftReload)
      {
        // update server with error status to set isAccountLinked = false in
        // database
        OnServerStatusChanged();
        // trigger server version check. When requested by isAccountLinked
        // equal true, server will respond with a requireSoftVmReload = true,
        // soft VM will then be reloaded to clear session ticket before
        // requesting to re-send ATP token to server
        OnServerReconnect();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnPropertyChanged(string propertyName)
    {
      base.OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// The last-sent values are cleared only for a network that is being tracked, but the token is
    /// passed on to the library in every case.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetAccessToken(Sns sns, string accessToken)
    {
      // Changing access token may require re-logging to the server?
      if (loggingUsers.Contains(sns))
      {
        last_sent_atp = ""; // require to re-send ATP token to server
        last_sent_user = ""; // and require to re-send NNS user id to server
      }
      SetSnsAccessToken(sns, accessToken);
    }

    /// <summary>
    /// Hands the network's access token to the social library.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void SetSnsAccessToken(Sns sns, string accessToken)
    {
      socialLib.SetAccessToken(sns, accessToken);
    }

    /// <summary>
    /// Logs the user in to a network (out of it, in again without asking); the task ends with the
    /// native request's result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<SnsResult> TriggerLogin(Sns sns)
    {
      return socialLib.Login(sns);
    }

    /// <summary>
    /// Passes the logout to the shared library; the returned task completes with its result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<SnsResult> TriggerLogout(Sns sns)
    {
      return socialLib.Logout(sns);
    }

    /// <summary>
    /// Asks the library to attempt an automatic login for the network; the task carries its result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<SnsResult> TriggerAutoLogin(Sns sns)
    {
      return socialLib.TriggerAutoLogin(sns);
    }

    /// <summary>
    /// `data` must be a JSON object, since JObject.Parse throws on anything else and nothing below
    /// then runs. The steps run in a fixed order: friends are written, then the current user is
    /// set, then LoginEvent is raised, so handlers already see the new friend data and user. The
    /// caller-info parameters are filled at the call site.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, watchValues: true, watchClient: false)]
    public void SendLoginEvent(Sns sns, SnsResult result, bool isAutoLogin, Credential credential, string data, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber]int line = 0, RemoteSource source = null)
    {
      var datajobj = JObject.Parse(data);


      // A missing "importedFriends" key yields null through `?.`, and WriteImportedFriends then
      // returns without changing social data.
      WriteImportedFriends(datajobj["importedFriends"]?.Value<JArray>(), credential);
      SetCurrentSnsUser(credential);
      loginEvent(this, new LoginEventData(sns, result, isAutoLogin, credential));
    }

    /// <summary>
    /// Every element needs an integer "sns" and a "friends" array of objects with "name" and
    /// "credential". Friends with a null or empty name are dropped, and all stored entries for that
    /// network are removed before the rest are added, so a repeated import replaces the data
    /// instead of duplicating it. Example: sns 2 with three friends, one of them nameless, removes
    /// every NetworkID 2 entry and adds two. If the same sns appears twice in the array, the later
    /// element wins.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void WriteImportedFriends(JArray array, Credential credential)
    {
      if (array == null)
        return;

      var userSocialData = SocialData.GetUserSocialData(credential.ToString());
      foreach (var user in array)
      {
        var sns = user["sns"].Value<int>();
        var friends = user["friends"].Select(f => new Friend(f["name"].Value<string>(), Ixtarex.OnlinePlatform.Credential.Parse(f["credential"].Value<string>()))).Where(f => !string.IsNullOrEmpty(f.Name)).ToArray();
        // before to import new friends data, remove the existing ones
        userSocialData.RemoveAll(d => d.NetworkID == sns);
        // Every stored row is keyed by the logged-in user's credential string, so the rows can
        // later be found again with the same GetUserSocialData lookup.
        userSocialData.AddRange(friends.Select(f => new SocialData
        {
          UserName = f.Name,
          OnlinePlatformCredential = credential.ToString(),
          SnsCredential = f.Credential.ToString(),
          NetworkID = sns
        }));
      }
    }

    /// <summary>
    /// Hands the credential to NNSUsersComponent as the current network user.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void SetCurrentSnsUser(Credential credential)
    {
      NNSUsersComponent.SetCurrentUser_sns(credential);
    }

    #region JSON classes
    /// <summary>
    /// A parsed friend entry; WriteImportedFriends builds these and filters out the ones with no
    /// name, while the parameterless constructor leaves both values null.
    /// </summary>
    public class Friend
    {
      public string Name
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return name; }
      }

      readonly string name;

      public Credential Credential
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return credential; }
      }

      readonly Credential credential;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public Friend() { }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public Friend(string name, Credential credential)
      {
        this.name = name;
        this.credential = credential;
      }
    }

    /// <summary>
    /// Read-only view of a user record; the constructor rejects a null JObject with
    /// ArgumentNullException.
    /// </summary>
    public class User
    {
      public string Credential
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return credential; }
      }

      public string Name
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return name; }
      }

      public string Avatar
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return avatar; }
      }

      public bool Online
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return online; }
      }

      public string StatusLine
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return statusLine; }
      }

      readonly string credential;
      readonly string name;
      readonly string avatar;

      public string FedId
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return fedId; }
      }

      readonly bool online;
      readonly string statusLine;
      readonly string fedId;
      readonly IEnumerable<string> groups;

      public IEnumerable<string> Groups
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get { return groups; }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public User(JObject obj)
      {
        if (obj == null) throw new ArgumentNullException(nameof(obj));

      }
    }
    #endregion

    #region implement IFastAccess
    /// <summary>
    /// Compares the token with each mapped property token in turn, and the first match sets that
    /// property. The cast unboxes, so the boxed value must be exactly an int, bool or string: for
    /// example a boxed long passed for ConflictActionTimeoutSec throws InvalidCastException. A
    /// token that matches none of them goes to the base implementation.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
      if (token == __FastAccessMap[new FastTokenKey(FastTokenKeyType.Property, "ConflictActionTimeoutSec")])
      {
        ConflictActionTimeoutSec = unchecked((int)(value));
      }
      else if (token == __FastAccessMap[new FastTokenKey(FastTokenKeyType.Property, "LinkCredentialTimeoutSec")])
      {
        LinkCredentialTimeoutSec = unchecked((int)(value));
      }
      else if (token == __FastAccessMap[new FastTokenKey(FastTokenKeyType.Property, "ResolveConflictTimeoutSec")])
      {
        ResolveConflictTimeoutSec = unchecked((int)(value));
      }
      else if (token == __FastAccessMap[new FastTokenKey(FastTokenKeyType.Property, "ShouldTriggerAutoLogin")])
      {
        ShouldTriggerAutoLogin = unchecked((bool)(value));
      }
      else if (token == __FastAccessMap[new FastTokenKey(FastTokenKeyType.Property, "SpecifyLevelToLoad")])
      {
        SpecifyLevelToLoad = unchecked((string)(value));
      }
      else
        base.SetFastValue(token, level, value);
    }
    #endregion
  }
}
