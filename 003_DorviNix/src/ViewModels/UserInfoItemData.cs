/*
 * Bindable user profile fields: picture, name, level and level description. Each is a string that
 * raises a property-changed notification naming itself when it is set to a different value.
 */
using LanroVik.ViewModels;
using LanroVik.MVVM;

namespace DorviNix.ViewModels
{
    public class UserInfoItemData : CalleVikNotify
    {
        private string userPic;
        public string UserPic
        {
            get
            {
                return userPic;
            }
            set
            {
                // The inequality check is ordinal string equality, so assigning the same text
                // again raises no notification and bindings are not refreshed.
                if (userPic != value)
                {
                    userPic = value;
                    RaisePropertyChanged("UserPic");
                }
            }
        }

        /// <summary>
        /// The name shows this welcome text until a real name is assigned; the other fields start
        /// as null.
        /// </summary>
        private string userName = "亲，欢迎来到示例商城";
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                if (userName != value)
                {
                    userName = value;
                    RaisePropertyChanged("UserName");
                }
            }
        }

        private string userLevelDesc;
        public string UserLevelDesc
        {
            get
            {
                return userLevelDesc;
            }
            set
            {
                if (userLevelDesc != value)
                {
                    userLevelDesc = value;
                    RaisePropertyChanged("UserLevelDesc");
                }
            }
        }

        private string userLevel;
        public string UserLevel
        {
            get
            {
                return userLevel;
            }
            set
            {
                if (userLevel != value)
                {
                    userLevel = value;
                    RaisePropertyChanged("UserLevel");
                }
            }
        }
    }
}
