/*
 * Describes one inventory entry. ID, COUNT and EquipTarget are kept as encrypted strings and
 * decoded on every read, while the flags, type and sprite name are plain fields.
 */
namespace GMData
{
    public class Item
    {
        public bool isNew = true;
        public string ImageName = string.Empty;
        private string id = string.Empty;
        private string cnt = string.Empty;
        private string equipTarget;
        public bool LOCK;
        public TYPE TYPE;

        /// <summary>
        /// Sets the three encrypted values through their setters, so each holds an encrypted 0
        /// rather than an empty string.
        /// </summary>
        public Item()
        {
            this.ID = 0;
            this.COUNT = 0;
            this.EquipTarget = 0;
        }

        private void Copy(Item target)
        {
            target.ID = this.ID;
            target.COUNT = this.COUNT;
            target.EquipTarget = this.EquipTarget;
            target.TYPE = this.TYPE;
            target.isNew = this.isNew;
            target.ImageName = this.ImageName;
        }

        /// <summary>
        /// Builds a new Item and copies ID, COUNT, EquipTarget, TYPE, isNew and ImageName into it;
        /// LOCK is not copied and stays false.
        /// </summary>
        public void Copy(out Item target)
        {
            target = new Item();
            this.Copy(target);
        }

        public int COUNT
        {
            get => 
                MyUtil.MyEncrypt.DecryptInt(this.cnt);
            set
            {
                this.cnt = MyUtil.MyEncrypt.Encrypt(value);
            }
        }

        public int EquipTarget
        {
            get => 
                MyUtil.MyEncrypt.DecryptInt(this.equipTarget);
            set
            {
                this.equipTarget = MyUtil.MyEncrypt.Encrypt(value);
            }
        }

        public int ID
        {
            get => 
                MyUtil.MyEncrypt.DecryptInt(this.id);
            set
            {
                this.id = MyUtil.MyEncrypt.Encrypt(value);
            }
        }
    }
}
