/*
 * Carries upgrade information as private fields behind virtual getter and setter pairs: download
 * URL, new version string, description, a has-new-version flag and an integer upgrade type.
 * Setters store values without checks, so a null is kept exactly as given.
 */
using System;

namespace com.norvalia.form
{
    public class UpgradeDO
    {
        /// <summary>
        /// Until set, the defaults are an empty URL, "1.0.0", "desc", false and 0, so an unfilled
        /// object reads as having no new version.
        /// </summary>
        private String url = "";

        // 升级版本号
        private String newVersion = "1.0.0";

        // 升级描述信息
        private String desc = "desc";

        // 是否有新版本
        private bool haveNewVersion = false;

        // 升级类型
        private int upgradeType = 0;

        public virtual String getNewVersion()
        {
            return newVersion;
        }

        public virtual void setNewVersion(String newVersion)
        {
            this.newVersion = newVersion;
        }

        public virtual String getDesc()
        {
            return desc;
        }

        public virtual void setDesc(String desc)
        {
            this.desc = desc;
        }

        public virtual bool isHaveNewVersion()
        {
            return haveNewVersion;
        }

        public virtual void setHaveNewVersion(bool haveNewVersion)
        {
            this.haveNewVersion = haveNewVersion;
        }

        public virtual String getUrl()
        {
            return url;
        }

        public virtual void setUrl(String url)
        {
            this.url = url;
        }

        public virtual int getUpgradeType()
        {
            return upgradeType;
        }

        public virtual void setUpgradeType(int upgradeType)
        {
            this.upgradeType = upgradeType;
        }
    }
}
