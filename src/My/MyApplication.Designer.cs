namespace My
{
    // MyApplication is the default class name for this auto-generated code
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.CodeDom.Compiler.GeneratedCode("MyTemplate", "8.0.0.0")]
    class MyApplication : Microsoft.VisualBasic.ApplicationServices.ApplicationBase 
    {
        public MyApplication()
        {
        }
    }
}
