namespace System {
  public delegate void Act<in A>(A a);
  public delegate void Act<in A, in B>(A a, B b);
}
